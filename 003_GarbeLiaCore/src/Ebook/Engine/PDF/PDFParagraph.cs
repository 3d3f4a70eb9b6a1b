using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    /// <summary>
    /// PDFの段落情報を扱うクラスです。<br />
    /// PDFのページ上の文章情報クラス(PDFSentence)を複数保持することで本クラスは段落を構成します。<br />
    /// 段落内の文章の並び順に関する規定は次のようになっています。<br />
    /// ・方向が横書き(左から右へならぶ)の場合は右から左へ並びます。<br />
    /// ・方向が縦書き(上から下へならぶ)の場合は上から下へ並びます。<br />
    /// </summary>
    public class PDFParagraph : PDFRect, IPDFCharLevelInfo
    {
        #region フィールド

        private List<PDFSentence> mSentences = new List<PDFSentence>();	//!< PDFSentenceオブジェクトのコンテナ

        private int mColumn = 0;	//!< 段組情報(H_COLUMN_0=単段, 1以上=段組C番目)
        private short mDirection = PDFValues.H_DIRECTION_NONE;  //!< 段落の文章の並び方向の情報

        /// <summary>
        /// 文字レベルの座標系での矩形が持つ各フィールドの絶対値の最大値。（getCharLevelMaxEdge()で使用）
        /// </summary>
        private Double mCharLevelMaxEdge = 0.0d;

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// プロパティ：sentence(mSentencesへのアクセサ)
        /// </summary>
        public List<PDFSentence> Sentences
        {
            get { return mSentences; }
        }

        /// <summary>
        /// 格納されたPDFSentenceオブジェクトの数を返します。
        /// </summary>
        public int Count
        {
            get { return mSentences.Count; }
        }

        /// <summary>
        /// 段落の方向を返します。
        /// </summary>
        public short Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public PDFParagraph() : base(0, 0, 0, 0)
        {
        }

        /// <summary>
        /// コピーコンストラクタです。
        /// </summary>
        /// <param name="src">コピー元</param>
        public PDFParagraph(PDFParagraph src) : base(0, 0, 0, 0)
        {
            mDirection = src.mDirection;
            mColumn = src.mColumn;
            mSentences.AddRange(src.mSentences);
            recalcSize();
        }

        /// <summary>
        /// 文章オブジェクトを渡して生成します。
        /// </summary>
        /// <param name="first">文章オブジェクト</param>
        public PDFParagraph(PDFSentence first) : base(first.Left, first.Top, first.Right, first.Bottom)
        {
			mSentences.Add(first);
			mDirection = (first.getCountExceptLastSpaces() > 1) ? first.Direction : PDFValues.H_DIRECTION_NONE;
		}
        #endregion

        #region 段落オブジェクトメソッド
		/// <summary>
		/// 文章を段落の最後に挿入します。但し、rectには反映しません。
		/// </summary>
		/// <param name="snt">挿入するPDFSentenceオブジェクト</param>
		public void addSimplly(PDFSentence snt)
		{
            mSentences.Add(snt);
		}

		/// <summary>
		/// 文章を段落の先頭に挿入します。
		/// </summary>
		/// <param name="snt">挿入するPDFSentenceオブジェクト</param>
		public void addHead(PDFSentence snt)
		{
            mSentences.Insert(0, snt);
			addRect(snt);
			if (mDirection == PDFValues.H_DIRECTION_NONE && snt.getCountExceptLastSpaces() > 1)
			{
				mDirection = snt.Direction;
			}
		}

		/// <summary>
		/// 文章を段落の最後に挿入します。
		/// </summary>
		/// <param name="snt">挿入するPDFSentenceオブジェクト</param>
		public void add(PDFSentence snt)
		{
            mSentences.Add(snt);
			addRect(snt);
			if (mDirection == PDFValues.H_DIRECTION_NONE && snt.getCountExceptLastSpaces() > 1)
			{
				mDirection = snt.Direction;
			}
		}

		/// <summary>
		/// 頭文字ブロックを段落に割り込ませます。
		/// </summary>
		/// <param name="prg">頭文字用ブロック情報</param>
		public void addCap(PDFParagraph prg)
        {
            int done;
			int upperLimit = prg.Count;
			for (int i = 0; i < upperLimit; i++)
			{
				bool bDone = false;
                PDFSentence snt = prg.Sentences[i];
				int upperLimit2 = mSentences.Count;
				for (int j = 0; j < upperLimit2; j++)
				{
                    PDFSentence sent = mSentences[j];
					PDFRect rect = null;
					if (mDirection == PDFValues.H_DIRECTION_COLUMN)
					{
						rect = new PDFRect(sent.Left, mTop, sent.Right, mBottom);
					}
					else
					{
						rect = new PDFRect(mLeft, sent.Top, mRight, sent.Bottom);
					}
                    done = snt.contain(rect);
                    if (done == 4 || (done == 8 && PDFRect.piling(snt, rect)))
					{
						mSentences.Insert(j, snt);
						bDone = true;
						break;
					}
				} // j
				if (!bDone)
				{
					mSentences.Add(snt);
				}
			} // i

			recalcSize();
		}

		/// <summary>
		/// 新たな文章オブジェクトを既存の段落に反映させます。
		/// </summary>
		/// <param name="snt">反映させるPDFSentenceオブジェクト</param>
		/// <param name="szPage">ページサイズ</param>
		/// <returns>成功した場合はtrue　不成功の場合はfalse</returns>
		public bool apply2(PDFSentence snt, Size szPage)
        {
            double ggg;	//!< ページの中心線の座標
			int done;

            int iSentencesCount = mSentences.Count;
			if (iSentencesCount == 0)
			{
				mSentences.Add(snt);
				mDirection = snt.Direction;
				setRect(snt.Left, snt.Top, snt.Right, snt.Bottom);
				return true;
			}
			else if (iSentencesCount == 1)
			{
				if (mDirection == PDFValues.H_DIRECTION_ROW)
				{
					ggg = szPage.Width / 2;
					if (snt.Direction == PDFValues.H_DIRECTION_ROW)
					{
						double a = Height;
						double b = snt.Height;
						bool isSameSize = PDFRect.inSizeThreashold(a, b);
						double max = Math.Max(a, b);
						bool f1 = snt.Bottom - Top < max && snt.Bottom >= VCenter;
						bool f2 = Bottom - snt.Top < max && Bottom >= snt.VCenter;
						if (Width > ggg && snt.Width > ggg && snt.Column == PDFValues.H_COLUMN_0)
						{
							if (isSameSize)
							{
								if (!f1 && !f2)
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						else
						{
							if (Width > ggg && snt.Width <= ggg)
							{
								return false;
							}
							else if (Width <= ggg && snt.Width > ggg)
							{
								return false;
							}
							if (isSameSize)
							{
								if (Math.Abs(Left - snt.Left) < max * PDFValues.GAP_CAPABLE_RATIO)
								{
									if (!f1 && !f2)
									{
										return false;
									}
								}
								else if (Math.Abs(Right - snt.Right) < max * PDFValues.GAP_CAPABLE_RATIO)
								{
									if (!f1 && !f2)
									{
										return false;
									}
								}
								else if (f1 || f2)
								{
									double c = Math.Max(Height, snt.Height) + Math.Max(getOpening(),snt.getOpening());
									max = c * 2;
									if (Math.Abs(Left - snt.Left) >= max)
									{
										return false;
									}
								}
								else
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						mColumn = 99998; // apply()の別名関数により書き換えを防止　※システム予約値となります！！
						snt.Column = 99998; // apply()の別名関数により書き換えを防止　※システム予約値となります！！
						if (f1)
						{
							addHead(snt);
						}
						else if (f2)
						{
							add(snt);
						}
					}
					else if (snt.Direction == PDFValues.H_DIRECTION_COLUMN)
					{
						return false;
					}
					else
					{
						throw new System.InvalidOperationException("PDFParagraph.apply.0: 文章オブジェクトの方向が設定されていない。");
					}
				}
				else if (mDirection == PDFValues.H_DIRECTION_COLUMN)
				{
					ggg = szPage.Height / 2;
					if (snt.Direction == PDFValues.H_DIRECTION_COLUMN)
					{
						double aa = Width;
						double bb = snt.Width;
						bool isSameSize = PDFRect.inSizeThreashold(aa, bb);
						double max = Math.Max(aa, bb);
						bool ff1 = snt.Left - Right < max && snt.Right >= Center;
						bool ff2 = Left - snt.Right < max && Left >= snt.Center;
						if (Height > ggg && snt.Height > ggg && snt.Column == PDFValues.H_COLUMN_0)
						{
							if (isSameSize)
							{
								if (!ff1 && !ff2)
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						else
						{
							if (Height > ggg && snt.Height <= ggg)
							{
								return false;
							}
							else if (Height <= ggg && snt.Height > ggg)
							{
								return false;
							}
							if (isSameSize)
							{
								if (Math.Abs(Top - snt.Top) < max * PDFValues.GAP_CAPABLE_RATIO)
								{
									if (!ff1 && !ff2)
									{
										return false;
									}
								}
								else if (Math.Abs(Bottom - snt.Bottom) < max * PDFValues.GAP_CAPABLE_RATIO)
								{
									if (!ff1 && !ff2)
									{
										return false;
									}
								}
								else
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						mColumn = 99998; // apply()の別名関数により書き換えを防止　※システム予約値となります！！
						snt.Column = 99998; // apply()の別名関数により書き換えを防止　※システム予約値となります！！
						if (ff1)
						{
							addHead(snt);
						}
						else if (ff2)
						{
							add(snt);
						}
					}
                    else
                    {
                        if (snt.Direction == PDFValues.H_DIRECTION_ROW)
                        {
                            if (snt.isHalfsize())
                            {
                                double i = Width;
                                double j = snt.Height * PDFValues.SIZE_HALFSIZE_MULTIPLIER;
                                double k = Math.Min(i, j);
                                if (PDFRect.inSizeThreashold(i, j) && PDFRect.inCenterThreshold(Center, snt.Center, k))
                                {
                                    done = relation(snt);
                                    if (done == HanteiShisetsu.DIRECTION_DOWN)
                                    {
                                        if (mBottom - snt.Top < k)
                                        {
                                            // 上の文センテンスにくっつける。
                                            mSentences[0].combine(snt);
                                            recalcSize();
                                            return true;
                                        }
                                    }
                                    else if (done == HanteiShisetsu.DIRECTION_UP)
                                    {
                                        if (snt.Bottom - mTop < k)
                                        {
                                            // 下の文センテンスにくっつける。
                                            mSentences[0].combineAtHead(snt);
                                            recalcSize();
                                            return true;
                                        }
                                    }
                                    else if (done == HanteiShisetsu.DIRECTION_CLOSE_XY)
                                    {
                                        if (mBottom - snt.Top < k && mBottom + k * PDFValues.ENCROACH_RATIO > snt.Top)
                                        {
                                            // 上の文センテンスにくっつける。
                                            mSentences[0].combine(snt);
                                            recalcSize();
                                            return true;
                                        }
                                        else if (snt.Bottom - mTop < k && snt.Bottom + k * PDFValues.ENCROACH_RATIO > mTop)
                                        {
                                            // 下の文センテンスにくっつける。
                                            mSentences[0].combineAtHead(snt);
                                            recalcSize();
                                            return true;
                                        }
                                    }
                                }
                            }
                            return false;
                        }
                        else
                        {
                            throw new System.InvalidOperationException("PDFParagaraph.apply.2: 文章オブジェクトに方向が設定されていない。");
                        }
                    }
                }
                else
                {
                    return false;
                }
			}
			else
			{
                PDFSentence sentenceTop = mSentences[0];
				if (mDirection == PDFValues.H_DIRECTION_ROW)
				{
					ggg = szPage.Width / 2;
					if (snt.Direction == PDFValues.H_DIRECTION_ROW)
					{
						double a = getMaxSentenceHeight();
						double b = snt.Height;
						bool isSameSize = PDFRect.inSizeThreashold(a, b);
						double max = Math.Max(a, b);
						bool f1 = snt.Bottom - Top < max && snt.Bottom >= sentenceTop.VCenter;
						bool f2 = Bottom - snt.Top < max && Bottom >= snt.VCenter;
						if (Width > ggg && snt.Width > ggg && snt.Column == PDFValues.H_COLUMN_0)
						{
							if (isSameSize)
							{
								if (!f1 && !f2)
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						else
						{
							if (Width > ggg && snt.Width <= ggg)
							{
								return false;
							}
							else if (Width <= ggg && snt.Width > ggg)
							{
								return false;
							}
							if (isSameSize)
							{
								if (Math.Abs(Left - snt.Left) < max * PDFValues.GAP_CAPABLE_RATIO)
								{
									if (!f1 && !f2)
									{
										return false;
									}
								}
								else if (Math.Abs(Right - snt.Right) < max * PDFValues.GAP_CAPABLE_RATIO)
								{
									if (!f1 && !f2)
									{
										return false;
									}
								}
								else if (f1 || f2)
								{
									double c = 0;
									PDFSentence pb;
									if (f1)
									{
										pb = mSentences[0];
									}
									else
									{
										pb = getLastSentence();
									}
									c = Math.Max(pb.Height, snt.Height) + Math.Max(getOpening(),snt.getOpening());
									max = c * 2;
									if (Math.Abs(pb.Left - snt.Left) >= max)
									{
										return false;
									}
								}
								else
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						mColumn = 99998; // apply()の別名関数により書き換えを防止　※システム予約値となります！！
						snt.Column = 99998; // apply()の別名関数により書き換えを防止　※システム予約値となります！！
						if (f1)
						{
							addHead(snt);
						}
						else if (f2)
						{
							add(snt);
						}
					}
					else if (snt.Direction == PDFValues.H_DIRECTION_COLUMN)
					{
						return false;
					}
					else
					{
						throw new System.InvalidOperationException("PDFParagraph.apply.3: 文章オブジェクトの方向が設定されていない。");
					}
				}
				else if (mDirection == PDFValues.H_DIRECTION_COLUMN)
				{
					ggg = szPage.Height / 2;
					if (snt.Direction == PDFValues.H_DIRECTION_COLUMN)
					{
						double bb = getMaxSentenceWidth();
						double cc = snt.Width;
						bool isSameSize = PDFRect.inSizeThreashold(bb, cc);
						double max_extendByRuby = Math.Min(bb, cc);
						bool ff1 = snt.Left - Right < max_extendByRuby && snt.Left >= sentenceTop.Center;
						bool ff2 = Left - snt.Right < max_extendByRuby && Left >= snt.Center;
						bool ff3 = (this.contain(snt) == PDFValues.CONTAIN_SECOND);
						if (Height > ggg && snt.Height > ggg && snt.Column == PDFValues.H_COLUMN_0)
						{
							if (isSameSize)
							{
								if (!ff1 && !ff2 && !ff3)
								{
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						else
						{
							if (Height > ggg && snt.Height <= ggg)
							{
								return false;
							}
							else if (Height <= ggg && snt.Height > ggg)
							{
								return false;
							}
							if (isSameSize)
							{
								if (Math.Abs(Top - snt.Top) < max_extendByRuby * PDFValues.GAP_CAPABLE_RATIO)
								{
									if (!ff1 && !ff2 && !ff3)
									{
										return false;
									}
								}
								else if (Math.Abs(Bottom - snt.Bottom) < max_extendByRuby * PDFValues.GAP_CAPABLE_RATIO)
								{
									if (!ff1 && !ff2 && !ff3)
									{
										return false;
									}
								}
								else
								{
									for (int i = 0; i < iSentencesCount; i++)
									{
                                        PDFSentence s = mSentences[i];
										done = s.relation(snt);
										if (done == PDFValues.OTHER_SAMELINE)
										{
											done = s.weakRelation(snt);
										}
										if (done == HanteiShisetsu.DIRECTION_DOWN)
										{
											if (ff3 || s.Bottom - snt.Top < max_extendByRuby && s.Bottom + bb*PDFValues.ENCROACH_RATIO >= snt.Top)
											{
												inserter(i+1,HanteiShisetsu.DIRECTION_DOWN, snt,true);
												return true;
											}
										}
										else if (done == HanteiShisetsu.DIRECTION_UP)
										{
											if (ff3 || snt.Bottom - s.Top < max_extendByRuby && snt.Bottom + cc * PDFValues.ENCROACH_RATIO >= s.Top)
											{
												inserter(i-1,HanteiShisetsu.DIRECTION_UP, snt,false);
												return true;
											}
										}
									}
									return false;
								}
							}
							else
							{
								return false;
							}
						}
						mColumn = 99998; // apply()の別名関数により書き換えを防止　※システム予約値となります！！
						snt.Column = 99998; // apply()の別名関数により書き換えを防止　※システム予約値となります！！
						if (ff1)
						{
							addHead(snt);
						}
						else if (ff2)
						{
							add(snt);
						}
						else if(ff3)
						{
							return insert(snt);
						}
					}
                    else
                    {
                        if (snt.Direction == PDFValues.H_DIRECTION_ROW)
                        {
                            if (snt.isHalfsize())
                            {
                                for (int i = 0; i < iSentencesCount; i++)
                                {
                                    double aa = mSentences[i].Width;
                                    double bb = snt.Height * PDFValues.SIZE_HALFSIZE_MULTIPLIER;
                                    double cc = Math.Min(aa, bb);
                                    if (PDFRect.inSizeThreashold(aa, bb) && PDFRect.inCenterThreshold(mSentences[i].Center, snt.Center, cc))
                                    {
                                        done = mSentences[i].relation(snt);
                                        if (done == HanteiShisetsu.DIRECTION_DOWN)
                                        {
                                            if (mBottom - snt.Top < cc)
                                            {
                                                // 上の文センテンスにくっつける。
                                                mSentences[i].combine(snt);
                                                recalcSize();
                                                return true;
                                            }
                                        }
                                        else if (done == HanteiShisetsu.DIRECTION_UP)
                                        {
                                            if (snt.Bottom - mTop < cc)
                                            {
                                                // 下の文センテンスにくっつける。
                                                mSentences[i].combineAtHead(snt);
                                                recalcSize();
                                                return true;
                                            }
                                        }
                                        else if (done == HanteiShisetsu.DIRECTION_CLOSE_XY)
                                        {
                                            if (mBottom - snt.Top < cc && mBottom + cc * PDFValues.ENCROACH_RATIO > snt.Top)
                                            {
                                                // 上の文センテンスにくっつける。
                                                mSentences[i].combine(snt);
                                                recalcSize();
                                                return true;
                                            }
                                            else if (snt.Bottom - mTop < cc && snt.Bottom + cc * PDFValues.ENCROACH_RATIO > mTop)
                                            {
                                                // 下の文センテンスにくっつける。
                                                mSentences[i].combineAtHead(snt);
                                                recalcSize();
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                            return false;
                        }
                        else
                        {
                            throw new System.InvalidOperationException("PDFParagaraph.apply.4: 文章オブジェクトに方向が設定されていない。");
                        }
					}
				}
				else
				{
					throw new System.InvalidOperationException("PDFParagaraph.apply.5: 文章オブジェクトに方向が設定されていない。");
				}
			}
			return true;
		}

		/// <summary>
		/// 段落の持つ文章の最後のものを返す<br />
		/// 文章が存在しない場合はnullを返す
		/// </summary>
		/// <returns>文章の実体、文章が存在しない場合はnull</returns>
		private PDFSentence getLastSentence()
		{
            int iUpperLimit = mSentences.Count;
			return (iUpperLimit > 0) ? mSentences[iUpperLimit-1] : null;
		}

		/// <summary>
		/// 与えられた段落を文章ごとに分割し、各文章単位で接続処理を行います。
		/// </summary>
		/// <param name="prg">接続対象の段落</param>
		/// <param name="hint">prgが含まれるべき矩形情報。ユーザーのドラッグ範囲。</param>
		/// <returns>成功した場合はtrue　不成功の場合はfalse</returns>
		public bool combineIntersected(PDFParagraph prg, PDFRect hint)
        {
			List<PDFSentence> newSents = new List<PDFSentence>();
			PDFRect r = new PDFRect();
			double l, t, ri, b;
            foreach (PDFSentence s in prg.Sentences)
			{
				if (prg.Direction == PDFValues.H_DIRECTION_COLUMN)
				{
					l = s.Left;
					ri = s.Right;
					t = prg.Top;
					b = prg.Bottom;
				}
				else
				{
					l = prg.Left;
					ri = prg.Right;
					t = s.Top;
					b = s.Bottom;
				}
				r.setRect(l, t, ri, b);
				if (hint.intersect(r) != null)
				{
					newSents.Add(s);
				}
			}
			if (newSents.Count == 0)
			{
				return false;
			}

			bool isSuccess = false;
            bool isChemFml = false;
            int superUpperLimit = mSentences.Count;
            int upperLimit = newSents.Count;

			// 文章ごとの文字レベルの最大辺長
			double charMax_already = 0.0;
			double charMax_new = 0.0;

			// 接続処理を行います。
			for (int i = 0; i < upperLimit; i++)
            {
                PDFSentence sent = newSents[i];
				charMax_new = sent.getCharLevelMaxEdge();
				for (int j = 0; j < superUpperLimit; j++)
				{
					PDFSentence sent2 = mSentences[j];
					charMax_already = sent2.getCharLevelMaxEdge();

                    bool bDone = false;
					int rel = sent2.relation(sent);
					if (rel == PDFValues.OTHER_SAMELINE)
					{
						rel = sent2.weakRelation(sent);
					}
					if (rel == HanteiShisetsu.DIRECTION_RIGHT) // 右側に怪しいものがあるケース。
					{
                        if(sent.Direction == PDFValues.H_DIRECTION_COLUMN && sent2.Direction == PDFValues.H_DIRECTION_COLUMN && sent2.Height > sent.Height && charMax_new * PDFValues.SIZE_RUBY_MULTIPLIER < charMax_already)
                        {
                            // 左へ割り込ませる
                            if (Math.Abs(sent.Left - sent2.Right) < charMax_new / 2)
                            {
                                insert(j, sent);
                                sent.Column = PDFValues.H_COLUMN_SP_MN;
                                superUpperLimit++;
                                bDone = true;
                            }
                        }
                    }
					else if (rel == HanteiShisetsu.DIRECTION_LEFT) // 左側に怪しいものがあるケース。
					{
					}
					else if (rel == HanteiShisetsu.DIRECTION_DOWN) // 下側に怪しいものがあるケース。
					{
                        // 横書きかつ下半角の発見
						if (mDirection == PDFValues.H_DIRECTION_ROW
							&& sent2.isHalfsize()
							&& prg.Direction == PDFValues.H_DIRECTION_COLUMN
							&& PDFRect.inSizeThreashold(charMax_new, charMax_already)
							&& PDFRect.inCenterThreshold(sent.Center, sent2.Center, System.Math.Min(charMax_new, charMax_already))
						){
                            // 下へ割り込ませる
                            inserter(j + 1, HanteiShisetsu.DIRECTION_DOWN, sent, true);
							superUpperLimit++;
                            bDone = true;
						}
						if(!bDone)
                        {
                            isChemFml = isChemicalFormula(sent2, sent);
                            if (mDirection == PDFValues.H_DIRECTION_COLUMN)
                            {
                                // newSents要素のサイズがmSentences要素のサイズに近いとき or 化学式のとき
                                if (PDFRect.inSizeThreashold(charMax_new, charMax_already) || isChemFml)
                                {
                                    // newSents要素の中心とmSentences要素の中心が近いとき or 化学式のとき
                                    if (PDFRect.inCenterThreshold(sent.Center, sent2.Center, System.Math.Min(charMax_new, charMax_already)) || isChemFml)
                                    {
                                        inserter(j + 1, HanteiShisetsu.DIRECTION_DOWN, sent, true);
                                        superUpperLimit++;
                                        bDone = true;
                                    }
                                }
                                // newSents要素が20.4pt, mSentences要素が34ptの時などを補った
                                else if ((charMax_already * 540 / 1000) <= charMax_new && charMax_new <= (charMax_already * 560 / 1000))
                                {
                                    double charMax_pra = prg.getMaxEdge();
                                    // 接続対象の段落が2文字以下の文章2つから成り、直下に接しているケース。
                                    if (PDFRect.inSizeThreashold(charMax_already, charMax_pra) && prg.Count == 2
                                        && prg.Sentences[0].Count <= 2 && prg.Sentences[1].Count <= 2
                                        && System.Math.Abs(sent2.Bottom - prg.Top) < charMax_already
                                        && sent2.Bottom + charMax_already * PDFValues.ENCROACH_RATIO >= prg.Top
                                    )
                                    {
                                        sent2.Characters.AddRange(prg.Sentences[0].Characters);
                                        sent2.Characters.AddRange(prg.Sentences[1].Characters);
                                        sent2.recalcSize();
                                        recalcSize();
                                        prg.Sentences.Clear();
                                        return true;
                                    }
                                }
                            }
                            else if (prg.Direction != PDFValues.H_DIRECTION_COLUMN)
                            {
                                if(PDFRect.inSizeThreashold(charMax_new, charMax_already))
                                {
                                    double edge = System.Math.Min(charMax_new, charMax_already) * PDFValues.GAP_CAPABLE_RATIO;
                                    if((mLeft - edge <= sent.Left) && (sent.Right <= mRight + edge))
                                    {
                                        inserter(j + 1, HanteiShisetsu.DIRECTION_DOWN, sent, true);
                                        superUpperLimit++;
                                        bDone = true;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                    }
					else if (rel == HanteiShisetsu.DIRECTION_UP) // 上側に怪しいものがあるケース。
					{
						if (mDirection == PDFValues.H_DIRECTION_COLUMN)
						{
                            // newSents要素のサイズがmSentences要素のサイズに近いとき
                            if (PDFRect.inSizeThreashold(charMax_new, charMax_already))
                            {
                                // newSents要素の中心とmSentences要素の中心が近いとき
                                if (PDFRect.inCenterThreshold(sent.Center, sent2.Center, System.Math.Min(charMax_new, charMax_already)))
                                {
                                    // 上へ割り込ませる
                                    inserter(j - 1, HanteiShisetsu.DIRECTION_UP, sent, false);
                                    superUpperLimit++;
                                    bDone = true;
                                }
                            }
                        }
                        else if (prg.Direction != PDFValues.H_DIRECTION_COLUMN)
                        {
                            if (PDFRect.inSizeThreashold(charMax_new, charMax_already))
                            {
                                double edge = System.Math.Min(charMax_new, charMax_already) * PDFValues.GAP_CAPABLE_RATIO;
                                if ((mLeft - edge <= sent.Left) && (sent.Right <= mRight + edge))
                                {
                                    inserter(j - 1, HanteiShisetsu.DIRECTION_UP, sent, false);
                                    superUpperLimit++;
                                    bDone = true;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                    }
					else if (rel == PDFValues.OTHER_SAMELINE)
					{
						if (sent.Direction == PDFValues.H_DIRECTION_COLUMN && sent2.Direction == PDFValues.H_DIRECTION_COLUMN)
						{
							// 文章の文字数分のループ
							int upperLimit2 = sent2.Count;
							for (int k = 0; k < upperLimit2; k++)
							{
								PDFCharacterInfo ch = sent2.Characters[k];
								rel = ch.relation(sent);
                                if (rel == HanteiShisetsu.DIRECTION_RIGHT)
                                {
                                    if (charMax_new * PDFValues.SIZE_RUBY_MULTIPLIER < charMax_already)
                                    {
                                        // 左へ割り込ませる
                                        if (Math.Abs(sent.Left - ch.Right) < charMax_new / 2)
                                        {
                                            insert(j, sent);
                                            sent.Column = PDFValues.H_COLUMN_SP_MN;
                                            superUpperLimit++;
                                            bDone = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
					if(bDone)
                    {
                        isSuccess = true;
                        try
                        {
                            prg.Sentences.Remove(sent);
                            prg.recalcSize();
                            newSents.Remove(sent);
                            upperLimit--;
                            i = -1; // リセット。
                        }
                        catch (Exception)
                        {
#if DEBUG
                            Debug.Assert(false, "予期しない例外　あるはずないぞ");
#endif
                        }
                        break;
                    }
                }
			}

			return isSuccess;
        }

        /// <summary>
        /// 段落に属する文章のうち、指定位置以降で、段落の先頭側or最後尾側の端の位置が
        /// 指定された端の位置に揃っている文章が連続する数を返します。
        /// </summary>
        /// <param name="start">調査を開始する文章の位置</param>
        /// <param name="edge">比較の基準となる端の位置</param>
        /// <param name="gap">比較の許容幅の基準となる値</param>
        /// <param name="whence">0:段落の先頭文章相対　1:段落の最後尾文章相対</param>
        /// <returns>端の揃っている文章の数</returns>
        private int numberOfDifferentLines(int start, double edge, double gap, int whence)
        {
            int iUpperLimit = mSentences.Count;
			int count = 0;
            double edgecurr;
			for (int i = start; i < iUpperLimit; i++)
            {
				PDFSentence sent = mSentences[i];
				if (mDirection == PDFValues.H_DIRECTION_COLUMN)
				{
					edgecurr = (whence == 0) ? sent.Top : sent.Bottom;
				}
				else
				{
					edgecurr = (whence == 0) ? sent.Left : sent.Right;
				}
                if (System.Math.Abs(edge - edgecurr) > gap * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO)
                {
					if (whence != 0)
					{
						break;
					}
					else
					{
						edgecurr = (mDirection == PDFValues.H_DIRECTION_COLUMN) ? edgecurr + gap
							: edgecurr - gap;
						if (System.Math.Abs(edge - edgecurr) > gap * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO)
						{
							break;
						}
					}
				}
				count++;
			}
			return count;
		}

		/// <summary>
		/// 段落を文章の端の揃い方に応じて複数の段落に分割します。
		/// 分割できない場合はnull(文章数が2以下、または分割後の段落数が1以下)が返り、分割された場合は
		/// 分割後の段落のリストが返ります。
		/// </summary>
		/// <returns>成功した場合は分割後の段落のリスト　不成功の場合はnull</returns>
        public List<PDFParagraph> devide()
        {
            int upperLimit = mSentences.Count;
			if (upperLimit <= 2)
				return null;

            List<PDFParagraph> ret = new List<PDFParagraph>();
            PDFParagraph buff = new PDFParagraph();
			buff.mColumn = mColumn;
			buff.mDirection = mDirection;
            int its=0;
            double edg_s1, edg_s2; // 文章の先頭側・最後尾側の端の位置
			double edg_s3;
			double edg_s4;
			double tol;
			int i;
			for (i = 0; i < upperLimit-1; i++)
			{
				edg_s1 = (mDirection == PDFValues.H_DIRECTION_ROW) ? mSentences[i].Left : mSentences[i].Top;
				edg_s2 = (mDirection == PDFValues.H_DIRECTION_ROW) ? mSentences[i].Right : mSentences[i].Bottom;
				edg_s3 = (mDirection == PDFValues.H_DIRECTION_ROW) ? mSentences[i + 1].Left : mSentences[i + 1].Top;
				edg_s4 = (mDirection == PDFValues.H_DIRECTION_ROW) ? mSentences[i + 1].Right : mSentences[i + 1].Bottom;
				tol = System.Math.Min(mSentences[i].getCharLevelMaxEdge(), mSentences[i + 1].getCharLevelMaxEdge());

                if (edg_s1 - tol * 2 >= edg_s3)
                {
                    its = numberOfDifferentLines(i + 2, edg_s3, tol, PDFValues.CRITERION_PARAGRAPH_FIRST);
                    if (its > 1)
                    {
                        buff.addSimplly(mSentences[i]);
                        buff.recalcSize();
                        ret.Add(buff);
						buff = new PDFParagraph();
						buff.mColumn = mColumn;
						buff.mDirection = mDirection;
                        int st = i + 1;
                        its = its + (i + 1) + 1;
                        int aaa;
                        for (aaa = st; aaa < its; aaa++)
                            buff.addSimplly(mSentences[aaa]);
                        i = aaa-1;
                        continue;
                    }
                }
				if (edg_s2 + tol * 2 <= edg_s4)
                {
                    its = numberOfDifferentLines(i + 2, edg_s4, tol, PDFValues.CRITERION_PARAGRAPH_LAST);
                    if (its > 1)
                    {
                        buff.addSimplly(mSentences[i]);

                        buff.recalcSize();

                        ret.Add(buff);
						buff = new PDFParagraph();
						buff.mColumn = mColumn;
						buff.mDirection = mDirection;
                        int st = i + 1;
                        its = its + (i + 1) + 1;
                        int aaa;
                        for (aaa = st; aaa < its; aaa++)
                            buff.addSimplly(mSentences[aaa]);
                        i = aaa-1;
                        continue;
                    }
                }
                buff.addSimplly(mSentences[i]);
            }
            if(i==upperLimit-1 && buff.Count > 0 && buff.Sentences[buff.Count-1] != mSentences[i])
                buff.addSimplly(mSentences[i]);

            if (buff.Count > 0) // 残りの文章を最後の段落として追加します。
            {
                buff.recalcSize();
                ret.Add(buff);
            }
            return (ret.Count > 1) ? ret : null;
        }

        /// <summary>
        /// 化学式を判別する関数。PDFParagraph.combineIntersectedメソッドで化学式を分割させないためのもの。
        /// </summary>
        /// <param name="s1">比較対象その1</param>
        /// <param name="s2">比較対象その2　比較対象その1の後に描かれたもの</param>
        /// <returns>判別結果 true:化学式です。 false:化学式ではありません。</returns>
        private bool isChemicalFormula(PDFSentence s1, PDFSentence s2)
        {
            PDFCharacterInfo lch, fch;

            lch = s1.LastChar;
            fch = s2.FirstChar;

            if (!PDFSpecialCharacters.isChemicalFormula(lch.Code, fch.Code))
            {
                return false;
            }
            else
            {
                double max, max2, maxCommon;
                max = lch.getMaxEdge();
                max2 = fch.getMaxEdge();
                maxCommon = System.Math.Min(max, max2);

                if (max2 > max * 2)
                {
                    return false;
                }

                if (s1.Direction == PDFValues.H_DIRECTION_COLUMN)
                {
                    if (System.Math.Abs(s1.Right - fch.Right) < maxCommon * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO)
                    {
                        return true;
                    }
                    else
                    {
                        return PDFRect.inCenterThreshold(lch.Center, fch.Center, maxCommon);
                    }
                }
                else if (s1.Direction == PDFValues.H_DIRECTION_ROW)
                {
                    if (System.Math.Abs(lch.Bottom - fch.Bottom) < maxCommon * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO)
                    {
                        return true;
                    }
                    else
                    {
                        return PDFRect.inCenterThreshold(lch.VCenter, fch.VCenter, maxCommon);
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// inserterメソッドのループで、検索方向に応じて値を増減する関数
        /// </summary>
        /// <param name="bForward">順方向検索:true 逆方向検索:false</param>
        /// <param name="val">元値</param>
        /// <returns>元値を基にして増減した値</returns>
        private int inserter_climenter(bool bForward, int val)
        {
            if(bForward == false)
            {
                return val - 1;
            }
            else
            {
                return val + 1;
            }
        }

        /// <summary>
        /// inserterメソッドのループ式を展開したメソッド
        /// </summary>
        /// <param name="bForward">順方向検索:true 逆方向検索:false</param>
        /// <param name="curValue">現在値</param>
        /// <param name="edgeValue">上限値（bForwardがfalseならば下限の0で判定）</param>
        /// <returns>ループ式結果 true:ループ継続 false:ループ中断</returns>
        private bool inserter_loopJudge(bool bForward, int curValue, int edgeValue)
        {
            if (bForward == false)
            {
                return curValue >= 0;
            }
            else
            {
                return curValue < edgeValue;
            }
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 指定された方向の関係にある二つの文章情報が、互いに近いかを判定する。
        /// </summary>
        /// <param name="judgeDirection">判定の方向、HanteiShisetsu.DIRECTION_XXに由来</param>
        /// <param name="snt1">文章情報その1</param>
        /// <param name="snt2">文章情報その2</param>
        /// <returns>近い場合はtrue</returns>
        private bool inserter_near(int judgeDirection, PDFSentence snt1, PDFSentence snt2)
        {
            bool bRet = false;
            double snt1_length = snt1.getMinEdge();
            double snt2_length = snt2.getMinEdge();
            double compareEdgeBase = System.Math.Min(snt1_length, snt2_length);

            switch (judgeDirection)
            {
            case HanteiShisetsu.DIRECTION_DOWN:
                bRet = ((snt1.Bottom - snt2.Top < compareEdgeBase) && (snt1.Bottom + snt1_length * PDFValues.ENCROACH_RATIO >= snt2.Top));
                break;
            case HanteiShisetsu.DIRECTION_UP:
                bRet = ((snt2.Bottom - snt1.Top < compareEdgeBase) && (snt2.Bottom + snt2_length * PDFValues.ENCROACH_RATIO >= snt1.Top));
                break;
            case HanteiShisetsu.DIRECTION_RIGHT:
                bRet = ((snt2.Left - snt1.Right < compareEdgeBase) && (snt2.Left + snt2_length * PDFValues.ENCROACH_RATIO >= snt1.Right));
                break;
            case HanteiShisetsu.DIRECTION_LEFT:
                bRet = ((snt1.Left - snt2.Right < compareEdgeBase) && (snt1.Left + snt1_length * PDFValues.ENCROACH_RATIO >= snt2.Right));
                break;
            }

            return bRet;
        }

        /// <summary>
        /// 文章を、指定された方向に並ぶ文章の間の適切な位置に挿入します。
        /// </summary>
        /// <param name="startIndex">検索開始位置</param>
        /// <param name="judgeDirection">挿入する文章の方向(HanteiShisetsu.DIRECTION_XX)</param>
        /// <param name="s1">挿入する文章</param>
        /// <param name="bForward">順方向検索:true 逆方向検索:false</param>
        private void inserter(int startIndex, int judgeDirection, PDFSentence s1, bool bForward)
        {
            int iUpperLimit = mSentences.Count;
            int i;
            PDFSentence target;
            
            for (i = startIndex; inserter_loopJudge(bForward, i, iUpperLimit); i = inserter_climenter(bForward, i))
            {
                target = mSentences[i];
                if ((target.relation(s1) != judgeDirection) || inserter_near(judgeDirection, target, s1))
                {
                    break;
                }
            }

            if (i < 0)
            {
                insert(0, s1);
            }
            else if (i < iUpperLimit)
            {
                insert(bForward ? i : (i + 1), s1);
            }
            else
            {
                add(s1);
            }
        }

        /// <summary>
        /// 文章を全て含む矩形領域情報を矩形フィールドにセットします。
        /// </summary>
        public void recalcSize()
        {
			mCharLevelMaxEdge = 0.0d;
			int upperLimit = mSentences.Count;
			if (upperLimit == 0)
			{
				setRect(0, 0, 0, 0);
				return;
			}

			double l = mSentences[0].Left;
			double t = mSentences[0].Top;
			double r = mSentences[0].Right;
			double b = mSentences[0].Bottom;

			for (int i = 1; i < upperLimit; i++)
			{
				l = System.Math.Min(l, mSentences[i].Left);
				t = System.Math.Max(t, mSentences[i].Top);
				r = System.Math.Max(r, mSentences[i].Right);
				b = System.Math.Min(b, mSentences[i].Bottom);
			}
			setRect(l, t, r, b);

		}

        /// <summary>
        /// 段落の文章の最大幅長を取得します。
        /// </summary>
        /// <returns>文章の最大幅長</returns>
		private double getMaxSentenceWidth()
        {
			if (mSentences.Count == 0)
				return 0;
			double ret = 0;
            foreach (PDFSentence s in mSentences)
            {
				ret = System.Math.Max(ret, s.Width);
			}
			return ret;
		}

        /// <summary>
        /// 段落の文章の最大高さ長を取得します。
        /// </summary>
        /// <returns>文章の最大高さ長</returns>
		private double getMaxSentenceHeight()
        {
			if (mSentences.Count == 0)
				return 0;
			double ret = 0;
            foreach (PDFSentence s in mSentences)
            {
				ret = System.Math.Max(ret, s.Height);
			}
			return ret;
		}


        /// <summary>
        /// 新たな文章オブジェクトを既存の段落に反映させます。
        /// </summary>
        /// <param name="seg">反映させるPDFSentenceオブジェクト</param>
        /// <returns>成功した場合はtrue　不成功の場合はfalse</returns>
        public bool apply(PDFSentence seg)
        {
			if (mSentences.Count == 0)
			{
				mSentences.Add(seg);
				setRect(seg.Left, seg.Top, seg.Right, seg.Bottom);
				return true;
			}

			if (seg.Direction != mDirection)
				return false;

            PDFSentence current = mSentences[0];
            PDFSentence last = mSentences[mSentences.Count - 1];
			
			if (mDirection == PDFValues.H_DIRECTION_ROW)
			{ // 横書き

				// ルビは欧文と傍用などの文字に対応できない。(要素番号で列指定で判定します)
				if (last.Column == PDFValues.H_COLUMN_0
					&& seg.Column != PDFValues.H_COLUMN_0
					&& seg.Column != PDFValues.H_COLUMN_SP_MN
				)
				{
					return false;
				}

                double lastheight = last.Height;
				// 文章が順序関係から外れている文章は無い
                if (seg.Top < Bottom)
               {
					return false;
				}
                // 段落にふさわしい文章か
                if (Math.Abs(seg.Bottom - Top) >= lastheight)
                {
					return false;
				}
                // 段組 加えて 欧文と傍用などの文字に対応できない
                if (seg.Column != PDFValues.H_COLUMN_0 && last.Column != PDFValues.H_COLUMN_0)
                {
                    if (Left > seg.Right || Right < seg.Left)
                    {
						return false;
					}
				}
                if (Math.Abs(seg.Height - lastheight) > lastheight / 10)
                {
                    if (seg.Height > lastheight * 0.5 || !PDFSpecialCharacters.canRubyString(seg))
                    {
						return false;
					}
					else if (seg.Column != PDFValues.H_COLUMN_SP_MN)
					{
						seg.Column = PDFValues.H_COLUMN_SP_MN;
					}
				}
				double max = Math.Max(lastheight, seg.Height);
                if (Math.Abs(seg.Bottom - Top) > max) 
                {
					return false;
				}

				mSentences.Insert(0, seg);

				double l = Math.Min(Left, seg.Left);
				double r = Math.Max(Right, seg.Right);
				double t = seg.Top;
				double b = Bottom;
				setRect(l, t, r, b);
			}
			else if (mDirection == PDFValues.H_DIRECTION_COLUMN)
			{ // 縦書き
				// ルビは欧文と傍用などの文字に対応できない。(要素番号で列指定で判定します)
				if (last.Column == PDFValues.H_COLUMN_0
					&& seg.Column != PDFValues.H_COLUMN_0
					&& seg.Column != PDFValues.H_COLUMN_SP_MN
				)
				{
					return false;
				}

				double lastwidth = last.Width;
				// 文章が順序関係から外れている文章は無い
                if (Left > seg.Right)
                {
					return false;
				}
				// 段落にふさわしい文章か
				if (Math.Abs(Right - seg.Left) >= lastwidth)
				{
					return false;
				}
				// 段組 加えて 欧文と傍用などの文字に対応できない
				if (seg.Column != PDFValues.H_COLUMN_0 && last.Column != PDFValues.H_COLUMN_0)
				{
					if (Top < seg.Bottom || Bottom > seg.Top)
					{
						return false;
					}
				}
                if (Math.Abs(seg.Width - lastwidth) > lastwidth * PDFValues.GAP_CAPABLE_RATIO)
                {
                    if (seg.Width > lastwidth * 0.5 || !PDFSpecialCharacters.canRubyString(seg))
                    {
                        return false;
                    }
                    else if (seg.Column != PDFValues.H_COLUMN_SP_MN)
                    {
                        seg.Column =  PDFValues.H_COLUMN_SP_MN;
                    }
                }
				double max = Math.Max(lastwidth, seg.Width);
				if (Math.Abs(seg.Left - Right) > max)
				{
					return false;
				}

				mSentences.Insert(0, seg);

				double l = Left;
				double r = seg.Right;
				double t = Math.Max(Top, seg.Top);
				double b = Math.Min(Bottom, seg.Bottom);
				setRect(l, t, r, b);
			}

			return true;
		}

		/// <summary>
		/// 段落が持つ文章の大きさの最大値を返します。
		/// </summary>
		/// <returns>最大値</returns>
		public double getMaxSize()
        {
            int iUpperLimit = mSentences.Count;
			if (iUpperLimit == 0)	return 0;
			double ret = 0;
            for (int i = 0; i < iUpperLimit; i++) {
				PDFSentence snt = mSentences[i];
				ret = System.Math.Max(ret, (mDirection == PDFValues.H_DIRECTION_ROW)? snt.Height: snt.Width);
			}
			return ret;
		}

        /// <summary>
        /// 指定点が段落に重なるかどうかを判定します。
        /// </summary>
        /// <param name="x">指定x座標</param>
        /// <param name="y">指定y座標</param>
        /// <returns>判定結果</returns>
		public bool hit(double x, double y)
        {
            return (Left <= x && x <= Right && Bottom <= y && y <= Top);
        }

        /// <summary>
        /// 文章を段落情報に挿入します。（同じ行にある文章の前後に挿入する）
        /// </summary>
        /// <param name="snt">挿入する文章の実体</param>
        /// <returns>成功した場合はtrue</returns>
        public bool insert(PDFSentence snt)
        {
            int iUpperLimit = mSentences.Count;
            for (int i = iUpperLimit-1; i >= 0; i--)
            {
				bool isSameLine = sameLine(i, snt);
                if (mDirection == PDFValues.H_DIRECTION_ROW)
                { // 文章が一行の右方向に並ぶ横書きを想定している処理

					if (isSameLine)
                    {
						if (mSentences[i].Center >= snt.Center)	mSentences.Insert(i, snt);
						else if (i == iUpperLimit-1) mSentences.Add(snt);
                        else mSentences.Insert(i + 1, snt);
                        addRect(snt);
                        return true;
                    }
				}
                else if (mDirection == PDFValues.H_DIRECTION_COLUMN)
                { // 文章が一列の下方向に並ぶ縦書きを想定している処理
					if (isSameLine)
                    {
						if (mSentences[i].VCenter <= snt.VCenter)	mSentences.Insert(i, snt);
						else if (i == iUpperLimit-1) mSentences.Add(snt);
                        else mSentences.Insert(i + 1, snt);
                        addRect(snt);
                        return true;
                    }
				}
                else
                { // 段落の方向が設定されていない場合、例外
                    throw new System.InvalidOperationException("PDFParagraph.insert: 段落の方向が未設定です。");
                }
            }
            return false;
        }

        /// <summary>
        /// 文章を段落情報に挿入します。（座標に依存しない）
        /// </summary>
        /// <param name="index">挿入位置のインデクス値</param>
        /// <param name="snt">挿入する文章の実体</param>
        /// <returns>成功した場合はtrue</returns>
        public bool insert(int index, PDFSentence snt)
        {
			try {
                int count = mSentences.Count;
				if (index >= count) {
					mSentences.Add(snt);
				} else if (index < 0) {
					System.Text.StringBuilder buf = new System.Text.StringBuilder("インデックス値が負です。(");
					buf.Append(index).Append(")");
                    throw new System.IndexOutOfRangeException(buf.ToString());
                } else {
					mSentences.Insert(index, snt);
                }
                addRect(snt);
                return true;
			} catch (System.Exception) {
#if DEBUG
				Debug.Assert(false, "PDFParagraph.insertで予期しない例外 あり得ない");
#endif
                return false;
			}

        }

        /// <summary>
        /// 指定されたインデクス値の文章と検査する文章が、段落の方向において同じ行に並んでいるかを検査します。
        /// </summary>
        /// <param name="index">インデクス値</param>
        /// <param name="snt">検査する文章</param>
        /// <returns>一直線ならtrue</returns>
        private bool sameLine(int index, PDFSentence snt)
        {
            PDFSentence s2 = null;
            try
            {
                s2 = mSentences[index];
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }

            int rel = s2.relation(snt);
            if (mDirection == PDFValues.H_DIRECTION_ROW)
            { // 横書き
                return (rel == HanteiShisetsu.DIRECTION_LEFT || rel == HanteiShisetsu.DIRECTION_RIGHT);
            }
            else if (snt.Direction == PDFValues.H_DIRECTION_COLUMN)
            { // 縦書き
                return (rel == HanteiShisetsu.DIRECTION_DOWN || rel == HanteiShisetsu.DIRECTION_UP);
            }
            return false;
        }
        #endregion

        #region デバッグ用
        /// <summary>
        /// デバッグ用メソッドです。
        /// </summary>
        public void show()
        {
		}

        /// <summary>
        /// 段落内の文章の文字レベルの最大辺長を返します。
        /// </summary>
        /// <returns>文字レベルの最大辺長</returns>
        public double getCharLevelMaxEdge()
        {
            if (mCharLevelMaxEdge == 0.0d)
            {
                mCharLevelMaxEdge = 0.0d;
                foreach(PDFSentence sent in mSentences)
                {
                    mCharLevelMaxEdge = System.Math.Max(mCharLevelMaxEdge, sent.getCharLevelMaxEdge());
                }
            }

            return mCharLevelMaxEdge;
        }

        /// <summary>
        /// 文字レベルの最大辺長を、与えられた値との大きい方に更新します。
        /// </summary>
        /// <param name="x">比較する文字レベルの辺長</param>
        private void updateCharLevelMaxEdge(Double x)
        {
            mCharLevelMaxEdge = System.Math.Max(x, mCharLevelMaxEdge);
        }

        /// <summary>
        /// 文章の矩形を段落の矩形に反映させ、文字レベルの最大辺長を更新します。
        /// </summary>
        /// <param name="snt">反映させる文章</param>
        public new void addRect(PDFSentence snt)
        {
            base.addRect(snt);
            updateCharLevelMaxEdge(snt.getCharLevelMaxEdge());
        }

        /// <summary>
        /// 与えられた段落の文章が、本段落の文章と文字の重なりを持たないかを判定します。
        /// </summary>
        /// <param name="prg">判定対象の段落</param>
        /// <returns>判定結果　true:重なりがない false:重なりがある</returns>
        public bool hasNoPiledChars(PDFParagraph prg)
        {
			int upperLimit1 = prg.Count;
			for (int i = 0; i < upperLimit1; i++)
            {
				PDFSentence snt = prg.Sentences[i];
                foreach (PDFSentence sent in mSentences)
                {
					int ret = snt.contain(sent);
					if (ret == PDFValues.CONTAIN_FIRST)
					{
						return false;
					}
					else if (ret == PDFValues.CONTAIN_SECOND)
					{
						return false;
					}
					else if (ret == PDFValues.CONTAIN_ON)
                    {
						return false;
					}
                    else if (ret == PDFValues.CONTAIN_INCLUDE)
                    {
                        if (!snt.hasNoPiledChars(sent))
                            return false;
                    }
                    else if (ret == PDFValues.CONTAIN_NONE)
						continue;
					else
						return false;
				}
			}
			return true;
        }

        /// <summary>
        /// 引数の段落の指定された辺の表す位置において、指定された閾値内に存在すると見なせるか判定します。
        /// </summary>
        /// <param name="prg">判定対象となる段落</param>
        /// <param name="sizeChar">判定する閾値の基準となる文字サイズ。</param>
        /// <param name="e">指定する辺</param>
        /// <returns>判定結果 true:存在可能。 false:存在可能ではない</returns>
        public bool inEdgeThreshold(PDFParagraph prg, double sizeChar, PDFRect.WhichEdge e)
        {
            switch (e)
            {
                case PDFRect.WhichEdge.LEFT:
                    return System.Math.Abs(mLeft - prg.Left) < (sizeChar * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO);
                case PDFRect.WhichEdge.TOP:
                    return System.Math.Abs(mTop - prg.Top) < (sizeChar * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO);
                case PDFRect.WhichEdge.RIGHT:
                    return System.Math.Abs(mRight - prg.Right) < (sizeChar * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO);
                case PDFRect.WhichEdge.BOTTOM:
                    return System.Math.Abs(mBottom - prg.Bottom) < (sizeChar * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO);
                default:
                    return false;
            }
        }

        /// <summary>
        /// 本クラスに属する文章のgetOpening()の値のうち、0以外のものの平均値を返します。
        /// </summary>
        /// <returns>文章のgetOpening()の値の平均値</returns>
        public double getOpening()
        {
            int n = mSentences.Count;
            int cnt = 0;
            double ret = 0;
            double buf;
            for (int i = 0; i < n; i++)
            {
                buf = mSentences[i].getOpening();
                if (buf == 0.00)
                {
                    continue;
                }
                else
                {
                    ret += buf;
                    cnt++;
                }
            }
            return (cnt == 0) ? 0 : ret / cnt;
        }
        #endregion
    }
}
