/*
 * Groups the characters extracted from a PDF page into sentences, meaning runs of text that read
 * horizontally, vertically or along a rotation. create is the entry point. createSentences walks
 * the character list, using getNextChar to drop control characters, stray spaces and off-page
 * characters. It compares each character with the previous one through geometry helpers to decide
 * whether it joins the current sentence, starts a new one, or is small ruby text that goes into a
 * separate ruby sentence. addSentenceToList finalizes each sentence, and sentences holding only
 * spaces are removed at the end. The count of characters kept is tracked throughout, and the list
 * is returned only when it is non-zero.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    /// <summary>
    /// 文字列を生成するクラス
    /// </summary>
    public class PDFSentenceCreator
    {
        // 文字同士の位置関係
        private const int REL_NONE = 0;
        /// <summary>
        /// Relation codes compared with the results of ambiguousRelation and of the relation
        /// methods on PDFRect and PDFCharacterInfo; each names where the next character lies
        /// relative to the previous one.
        /// </summary>
        private const int REL_LEFT_TO_NEXT = 1;
        private const int REL_RIGHT_TO_NEXT = 2;
        private const int REL_TOP_TO_NEXT = 3;
        private const int REL_BOTTOM_TO_NEXT = 4;

        // 文字列の方向
        private const short DIR_NONE = 0;
        /// <summary>
        /// Direction values stored on characters and sentences; DIR_NONE means no direction has
        /// been decided yet.
        /// </summary>
        private const short DIR_HORIZONTAL = 1;
        private const short DIR_VERTICAL = 2;
        private const short DIR_ROTATED = 3;

        // 回転の判定結果
        private const int ROTATION_SAME = 1;
        private const int ROTATION_MISMATCH = 2;

        // 矩形の包含判定結果
        private const int CONTAIN_EQUAL = 8;

        /// <summary>
        /// Set on every create call; addSentenceToList uses it to pick a default direction:
        /// vertical for RightToLeft, horizontal otherwise.
        /// </summary>
        private FlowDirection mFlowDirection;
        private PDFEngine mEngine;

        public PDFSentenceCreator(PDFEngine engine)
        {
            mEngine = engine;
        }

        /// <summary>
        /// PDF文字情報の収集に基づいて文字列セットを生成する
        /// </summary>
        /// <param name="cList">文字情報のリスト</param>
        /// <param name="fd">流れの方向</param>
        /// <returns>文字列のリスト</returns>
        public List<PDFSentence> create(List<PDFCharacterInfo> cList, FlowDirection fd, ref Size szPage)
        {
            // szPage is passed by reference but is only read, as the page bounds for dropping
            // off-page characters.
            mFlowDirection = fd;
            try
            {
                List<PDFSentence> sList = new List<PDFSentence>();
                // A zero count means no character survived, and that is reported as null rather
                // than as an empty list; any exception, including the direction errors thrown
                // below, is also reported as null.
                if (createSentences(cList, sList, ref szPage) == 0)
                {
                    return null;
                }
                return sList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 文字情報のリストを文字列のリストに変換する
        /// </summary>
        /// <returns>処理した文字の数</returns>
        private int createSentences(List<PDFCharacterInfo> cList, List<PDFSentence> sList, ref Size szPage)
        {
            // veryTotal counts the characters kept in sentences or rubies; addSentenceToList
            // subtracts trailing spaces it removes. sentenceNo numbers sentences and ruby groups
            // as they are created.
            int cListSize = cList.Count;
            int relation = 0;

            int veryTotal = 0;
            double dMax, dMax1, dMax2, vCenter, center, dist;
            PDFCharacterInfo ci = null;
            PDFCharacterInfo prev = null;
            int sentenceNo = 0;
            PDFSentence snt = null;
            PDFSentence rubies = null;
            int sSize;

            for (int cIndex = 0; cIndex < cListSize; cIndex++)
            {
                // getNextChar returns null for characters that must be skipped, and may itself
                // close the current sentence and reset prev.
                ci = getNextChar(cList, cIndex, szPage, sList, ref snt, ref sentenceNo, ref rubies, ref prev, ref veryTotal);
                if (ci == null)
                {
                    continue;
                }

                if (snt == null)
                {
                    // A fresh sentence is numbered here without advancing sentenceNo;
                    // addSentenceToList advances it when this sentence is closed.
                    snt = new PDFSentence(sentenceNo);
                }

                bool accepted = false;

                if (prev == null)
                {
                    accepted = true;
                }
                else
                {
                    // When punctuation or an ending/connective mark follows a space, the trailing
                    // spaces are dropped and the mark is compared with the last real character
                    // instead.
                    if (PDFCharacterTools.filterSpace(prev.Code))
                    {
                        bool zenkakku = PDFSpecialCharacters.isPunctuation(ci);
                        bool hankakku = PDFSpecialCharacters.isEndingOrConnectiveMark(ci);
                        if (zenkakku == true || hankakku == true)
                        {
                            snt.removeLastSpaces();
                            prev = snt.LastChar;
                        }
                    }

                    double max1 = prev.getMaxEdge();
                    double max2 = ci.getMaxEdge();
                    if (max1 != 0 && max2 != 0)
                    {
                        if ((PDFSpecialCharacters.isSmallChar(prev) == false) && (PDFSpecialCharacters.isSmallChar(ci) == false))
                        {
                            // A jump in size by more than 2.5 times between two normal-size
                            // characters always starts a new sentence; e.g. edges of 30 and 10
                            // give a ratio of 3.
                            if ((max1 / max2 > 2.5) || ((max2 / max1 > 2.5)))
                            {
                                this.addSentenceToList(sList, ref snt, ref sentenceNo, ref rubies, ref veryTotal);

                                snt = this.newSentence(sentenceNo++, ci);
                                prev = ci;
                                veryTotal++;
                                continue;
                            }
                        }
                    }

                    /*
                     * 回転関数チェック
                     * 前の文字が回転している
                     */

                    relation = PDFCharacterTools.filterRotation(prev, ci);
                    // Both characters share a rotation, so the run is rotated; with only one
                    // character so far, the sentence and that first character are switched to
                    // rotated too.
                    if (relation == ROTATION_SAME)
                    {
                        if (snt.Count > 1)
                        {
                            ci.Direction = DIR_ROTATED;
                        }
                        else
                        {
                            ci.Direction = snt.Direction = prev.Direction = DIR_ROTATED;
                        }

                        accepted = true;
                    }
                    else if (relation != ROTATION_MISMATCH)
                    {
                        // With one character in the sentence, this first pair decides the sentence
                        // direction, which is written onto both characters and the sentence.
                        if (snt.Count == 1)
                        {
                            if (ci.isSpace())
                            {
                                // Gives the space a usable rectangle derived from the previous
                                // character before the relation test.
                                this.adjustSpaceSize(prev, ci);
                            }
                            dMax1 = prev.getMaxEdge();
                            dMax2 = ci.getMaxEdge();
                            relation = ambiguousRelation(prev, ci);

                            if (relation == REL_RIGHT_TO_NEXT)
                            { // 右が前TO今
                                // A character much smaller than the previous one, placed to its
                                // right and not punctuation, is treated as ruby beside vertical
                                // text when the gap is under the smaller edge. If the gap is
                                // wider, no branch accepts it and it starts a new sentence.
                                if ((PDFSpecialCharacters.isPunctuation(ci) == false) && (dMax2 < dMax1 / PDFValues.SIZE_RUBY_MULTIPLIER))
                                {
                                    // rubyかもしれないので判定処理を行う
                                    dMax = Math.Min(dMax1, dMax2);

                                    // rubyだ
                                    if (ci.Left - prev.Right < dMax)
                                    {
                                        ci.Direction = snt.Direction = prev.Direction = DIR_VERTICAL;

                                        if (rubies == null)
                                        {
                                            rubies = new PDFSentence(sentenceNo);
                                            rubies.Direction = DIR_VERTICAL;
                                            sentenceNo++;
                                        }
                                        // Ruby characters go into a separate sentence and never
                                        // into snt; prev is left unchanged, so the next base
                                        // character is compared with the last base character.
                                        rubies.add(ci);
                                        veryTotal++;
                                        continue;
                                    }
                                }
                                else if (isConnectableByChar(prev, ci, relation) == true || PDFSpecialCharacters.isPunctuation(prev))
                                {// スペースではない、若しくは新しい文字が小さいが、文脈上違和感がない
                                    ci.Direction = snt.Direction = prev.Direction = DIR_HORIZONTAL;
                                    accepted = true;
                                }
                                else if (PDFSpecialCharacters.isExclamationMark(ci) || PDFSpecialCharacters.isQuestionMark(ci))
                                {
                                    ci.Direction = snt.Direction = prev.Direction = DIR_HORIZONTAL;
                                    accepted = true;
                                }
                                else if ((PDFSpecialCharacters.isMacronCharacter(prev)) && (ci.Left - prev.Right < Math.Max(dMax1, dMax2)))
                                {
                                    ci.Direction = snt.Direction = prev.Direction = DIR_HORIZONTAL;
                                    accepted = true;
                                }
                            }
                            else if (relation == REL_BOTTOM_TO_NEXT)
                            { // 下が
                                // isConnectableByChar accepts a gap below half the larger edge for
                                // characters stacked top to bottom.
                                if (isConnectableByChar(prev, ci, relation) == true)
                                {// スペースではない、若しくは新しい文字が小さいが、文脈上違和感がない
                                    ci.Direction = snt.Direction = prev.Direction = DIR_VERTICAL;
                                    accepted = true;
                                }
                                else if (PDFSpecialCharacters.isPunctuation(prev))
                                {
                                    ci.Direction = snt.Direction = prev.Direction = DIR_VERTICAL;
                                    accepted = true;
                                }
                                else if (PDFSpecialCharacters.isSmallKana(ci))
                                {
                                    // A small kana below the previous character is joined when the
                                    // vertical gap is under the previous character's largest edge.
                                    if (prev.Bottom - ci.Top < dMax1)
                                    {// 結合性あり
                                        ci.Direction = snt.Direction = prev.Direction = DIR_VERTICAL;
                                        accepted = true;
                                    }
                                }
                                else if (PDFSpecialCharacters.isOpeningMark(prev) == true || PDFSpecialCharacters.isEndingOrConnectiveMark(prev) == true)
                                {
                                    ci.Direction = snt.Direction = prev.Direction = DIR_VERTICAL;
                                    accepted = true;
                                }
                            }
                            else if (relation == REL_TOP_TO_NEXT)
                            { // 上が
                                // A much smaller character above the previous one, closer than the
                                // smaller edge, is ruby over horizontal text.
                                if (dMax2 < dMax1 / PDFValues.SIZE_RUBY_MULTIPLIER)
                                {
                                    // rubyかもしれないので判定処理を行う
                                    dMax = Math.Min(dMax1, dMax2);

                                    // rubyだ
                                    if (prev.Top - ci.Bottom < dMax)
                                    {
                                        ci.Direction = snt.Direction = prev.Direction = DIR_HORIZONTAL;

                                        if (rubies == null)
                                        {
                                            rubies = new PDFSentence(sentenceNo);
                                            rubies.Direction = ci.Direction;
                                            sentenceNo++;
                                        }
                                        rubies.add(ci);
                                        veryTotal++;
                                        continue;
                                    }
                                }
                            }
                        }
                        else
                        { // sentence.size() > 1
                            // From here on the sentence already has a direction, and dMax is its
                            // largest character-level edge, used as the reference size.
                            dMax = snt.getCharLevelMaxEdge();

                            if (ci.isSpace() == true)
                            {
                                // sentenceの向きに応じて改行すべきか判定
                                if (snt.Direction == DIR_HORIZONTAL)
                                {
                                    // In horizontal text a space is kept only when it lies to the
                                    // right and not below the previous character. Its rectangle is
                                    // rebuilt at half dMax wide for an ASCII space, or a full dMax
                                    // for other spaces; misplaced spaces are dropped.
                                    if ((prev.Left < ci.Left) && (prev.Top >= ci.Top))
                                    {
                                        ci.Direction = snt.Direction;
                                        ci.setRect(ci.Left, snt.Top, ci.Left + ((ci.Code == ' ') ? dMax / 2 : dMax), ci.Top);
                                        snt.add(ci);
                                        prev = ci;
                                        veryTotal++;
                                        continue;
                                    }
                                    // 位置が合わないスペースは無視する
                                    continue;
                                }
                                else if (snt.Direction == DIR_VERTICAL)
                                {
                                    // In vertical text a space is kept only when it comes below
                                    // the previous character and no more than a quarter of dMax to
                                    // its left; it is resized to a dMax square.
                                    if ((prev.Top > ci.Top) && (prev.Left - dMax / 4 <= ci.Left))
                                    {
                                        ci.Direction = DIR_VERTICAL;
                                        ci.setRect(ci.Left, ci.Top, ci.Left + dMax, ci.Top - dMax);
                                        snt.add(ci);
                                        prev = ci;
                                        veryTotal++;
                                        continue;
                                    }
                                    // 位置が合わないスペースは無視する
                                    continue;
                                }
                                else
                                {
                                    // Spaces after a rotated or undirected sentence end up here;
                                    // create turns the exception into a null result for the whole
                                    // page.
                                    throw new InvalidOperationException("PDFInterface.collectCharacterInfo: 縦書き、横書きのみ扱います。");
                                }
                            }
                            else
                            {
                                dMax2 = ci.getMaxEdge();
                                relation = ambiguousRelation(prev, ci);
                                // The gap allowance uses the sentence-level size, so one small
                                // character does not make a gap look too large.
                                dMax1 = Math.Max(dMax, dMax2);    //文字レベルの大きさではなく文章レベルでの大きさ

                                if (snt.Direction == DIR_VERTICAL)
                                {
                                    if (relation == REL_BOTTOM_TO_NEXT)
                                    {
                                        if (prev.Bottom - ci.Top < dMax1)
                                        {
                                            ci.Direction = DIR_VERTICAL;
                                            accepted = true;
                                        }
                                        else if (PDFSpecialCharacters.isPunctuation(prev))
                                        {
                                            ci.Direction = DIR_VERTICAL;
                                            accepted = true;
                                        }
                                    }
                                    else if (relation == REL_RIGHT_TO_NEXT)
                                    {
                                        if (dMax2 < dMax / PDFValues.SIZE_RUBY_MULTIPLIER)
                                        { // rubyか
                                            dMax1 = Math.Min(dMax, dMax2);

                                            if (ci.Left - prev.Right < dMax1)
                                            {// rubyとみなす
                                                ci.Direction = DIR_VERTICAL;

                                                if (rubies == null)
                                                {
                                                    rubies = new PDFSentence(sentenceNo);
                                                    rubies.Direction = ci.Direction;
                                                    sentenceNo++;
                                                }
                                                rubies.add(ci);
                                                veryTotal++;
                                                continue;
                                            }
                                        }
                                    }
                                    else if (relation == REL_TOP_TO_NEXT)
                                    {
                                        // A character above the last one in vertical text is
                                        // placed before it: the last character is taken out, the
                                        // new one added, then the last character re-added. prev
                                        // then follows whichever one the sentence reports as last.
                                        PDFCharacterInfo exCi = snt.extractLastChar();
                                        ci.Direction = snt.Direction;
                                        snt.add(ci);
                                        snt.add(exCi);

                                        if (snt.LastChar == exCi)
                                        {
                                            prev = exCi;
                                        }
                                        else
                                        {
                                            prev = ci;
                                        }

                                        veryTotal++;
                                        continue;
                                    }

                                    else if (PDFSpecialCharacters.isPunctuation(prev))
                                    {
                                        // After punctuation in vertical text, the next character
                                        // is measured against the character before the
                                        // punctuation, since the punctuation's own position can be
                                        // offset.
                                        int size = snt.Count;

                                        PDFCharacterInfo secondToLast = snt.getAt(size - 2);
                                        relation = secondToLast.relation(ci);
                                        if (relation == REL_BOTTOM_TO_NEXT)
                                        {
                                            dMax2 = secondToLast.getMaxEdge();
                                            if (snt.Bottom - ci.Top < dMax2)
                                            {
                                                ci.Direction = snt.Direction;
                                                accepted = true;
                                            }
                                        }
                                    }
                                }
                                else if (snt.Direction == DIR_HORIZONTAL)
                                {
                                    if (relation == REL_NONE)
                                    {
                                        // After a space with no clear relation, the last non-space
                                        // character's rectangle is shifted right by one
                                        // character-level edge in place, and the relation is
                                        // tested again from that shifted position.
                                        if (prev.isSpace())
                                        {
                                            PDFCharacterInfo lastNonSpace = snt.getNonSpaceLastChar();

                                            double effectWidth = snt.getCharLevelMaxEdge();
                                            lastNonSpace.setRect(lastNonSpace.Left + effectWidth, lastNonSpace.Top, lastNonSpace.Right + effectWidth, lastNonSpace.Bottom);
                                            relation = lastNonSpace.relation(ci);
                                        }
                                    }
                                    // A right single quotation mark, before or after, always stays
                                    // in the horizontal sentence regardless of its position.
                                    if (prev.Code == '\u2019' || ci.Code == '\u2019')
                                    {
                                        ci.Direction = snt.Direction;
                                        accepted = true;
                                    }
                                    else if (relation == REL_RIGHT_TO_NEXT)
                                    {// 方向設定
                                        ci.Direction = snt.Direction;
                                        accepted = true;
                                    }
                                    else if (relation == REL_TOP_TO_NEXT && dMax2 < (dMax / PDFValues.SIZE_RUBY_MULTIPLIER))
                                    {
                                        dMax1 = Math.Min(dMax, dMax2);

                                        // The ruby test here uses the gap to the sentence's top
                                        // rather than to the previous character's top.
                                        if (snt.Top - ci.Bottom < dMax1)
                                        {// rubyとみなす
                                            ci.Direction = snt.Direction;

                                            if (rubies == null)
                                            {
                                                rubies = new PDFSentence(sentenceNo);
                                                rubies.Direction = ci.Direction;
                                                sentenceNo++;
                                            }

                                            rubies.add(ci);
                                            veryTotal++;
                                            continue;
                                        }
                                    }

                                    if ((accepted == false) && PDFSpecialCharacters.isPunctuation(prev))
                                    {
                                        // Fallback after punctuation: a copy of the previous
                                        // character, stretched to the sentence's full height, is
                                        // tested again so that low punctuation does not break the
                                        // line.
                                        PDFCharacterInfo secondToLast = new PDFCharacterInfo(prev);
                                        secondToLast.setRect(prev.Left, snt.Top, prev.Right, snt.Bottom);

                                        relation = this.ambiguousRelation(secondToLast, ci);
                                        if (relation == REL_RIGHT_TO_NEXT)
                                        {
                                            ci.Direction = snt.Direction;
                                            accepted = true;
                                        }
                                    }

                                }
                                else if (snt.Direction == DIR_ROTATED)
                                {
                                    // Rotated runs are joined by distance: the squared distance
                                    // between centres must be under (3 × the larger edge)²; e.g.
                                    // edges 10 and 8 allow centres up to 30 apart.
                                    if (prev.Rotate == true && ci.Rotate == true)
                                    { // 前の文字も今回の文字も回転している場合は同方向の文字とみなす
                                        dMax = Math.Max(dMax1, dMax2) * 3;
                                        vCenter = (double)prev.VCenter - ci.VCenter;
                                        center = (double)prev.Center - ci.Center;
                                        dist = center * center + vCenter * vCenter;

                                        if (dist < (dMax * dMax))
                                        {
                                            ci.Direction = snt.Direction;
                                            accepted = true;
                                        }
                                    }
                                }
                                else
                                {
                                    throw new InvalidOperationException("PDFSentence.Count>1にも拘わらず、方向が設定されていません。");
                                }
                            }
                        }
                    }
                }

                if (accepted == true)
                {
                    snt.add(ci);
                }
                else
                {
                    // A rejected character closes the current sentence (and its rubies) and starts
                    // a new one containing only this character.
                    addSentenceToList(sList, ref snt, ref sentenceNo, ref rubies, ref veryTotal);

                    snt = this.newSentence(sentenceNo++, ci);
                }

                prev = ci;
                veryTotal++;
            }

            // Closes the last open sentence; snt is null here when the last character processed
            // was a control character that already closed it.
            if (snt != null)
            {
                addSentenceToList(sList, ref snt, ref sentenceNo, ref rubies, ref veryTotal);
            }

            // PDFSentenceの後処理
            {
                sSize = sList.Count;
                int pIdx = 0;
                for (; pIdx < sSize; pIdx++)
                {
                    // Sentences with no non-space characters are removed; the index steps back so
                    // that the element shifted into this slot is also checked.
                    if (sList[pIdx].countNonSpaceChar() == 0)
                    {// 不要なので削除
                        sList.RemoveAt(pIdx);

                        pIdx--;
                        sSize--;
                    }
                }
            }

            return veryTotal;
        }

        /// <summary>
        /// 次に処理する文字情報を返す。対象外の文字ならnullを返す
        /// </summary>
        /// <param name="cList"></param>
        /// <param name="cIndex"></param>
        /// <param name="szPage"></param>
        /// <returns></returns>
        private PDFCharacterInfo getNextChar(List<PDFCharacterInfo> cList, int cIndex, Size szPage, List<PDFSentence> sentences, ref PDFSentence sentence, ref int sentenceNo, ref PDFSentence rubies, ref PDFCharacterInfo prev, ref int veryTotal)
        {
            // Returns null for characters that are skipped; only a control character can close the
            // current sentence, and then only when it is directioned and not vertical.
            PDFCharacterInfo ci = cList[cIndex];
            // PDFCharacter情報のフィルタリングを行う
            if (PDFCharacterTools.filterControl(ci.Code) == true)
            {
                if ((sentence != null) && (sentence.Direction != DIR_VERTICAL) && (sentence.Direction != DIR_NONE))
                {
                    addSentenceToList(sentences, ref sentence, ref sentenceNo, ref rubies, ref veryTotal);

                    prev = null;
                }
                return null;
            }

            // Spaces are dropped at the start of a run, after 「, 、, ( or （, and when their
            // rectangle is all zeros.
            if (PDFCharacterTools.filterSpace(ci.Code) == true)
            {
                if (prev == null)
                {
                    return null;
                }


                // PDFChracterinfo(以下文字情報)が与える情報がおかしくなることがある。
                // 「、(（ の後のスペースは無視する
                if ((prev.Code == '\u300C')
                    || (prev.Code == '\u3001')
                    || (prev.Code == '(')
                    || (prev.Code == '\uFF08')
                    )
                {
                    return null;
                }

                if (ci.Left == 0 && ci.Top == 0 && ci.Right == 0 && ci.Bottom == 0)
                {
                    return null;
                }
            }

            // ページ定義領域を外れる場合はスキップする
            if ((ci.Right < 0) || (ci.Top < 0) || (ci.Left > szPage.Width) || (ci.Bottom > szPage.Height))
            {
                return null;
            }

            return ci;
        }

        /// <summary>
        /// PDFSentence情報の調整を行い、リストに追加する
        /// </summary>
        /// <param name="sentences"></param>
        /// <param name="snt"></param>
        /// <param name="sntNo"></param>
        /// <param name="rubies"></param>
        /// <param name="veryTotal"></param>
        private void addSentenceToList(List<PDFSentence> sentences, ref PDFSentence snt, ref int sntNo, ref PDFSentence rubies, ref int veryTotal)
        {
            int numDeleted = 0;

            // ルビ追加
            if (rubies != null)
            {
                // Trailing spaces are trimmed from the rubies first, then from the sentence. Each
                // removed space is subtracted from veryTotal; e.g. a sentence of 6 with 2 trailing
                // spaces lowers veryTotal by 2.
                numDeleted = rubies.Count;
                rubies.removeLastSpaces();

                if (rubies.Count > 0)
                {
                    // Ruby groups without a direction take the sentence's direction, or the
                    // flow-direction default when the sentence has none either; unifyDirection
                    // then applies the choice to their characters.
                    if (rubies.Direction == DIR_NONE)
                    {
                        if (snt.Direction == DIR_NONE)
                        {
                            if (mFlowDirection == FlowDirection.RightToLeft)
                            {
                                rubies.Direction = DIR_VERTICAL;
                            }
                            else
                            {
                                rubies.Direction = DIR_HORIZONTAL;
                            }
                        }
                        else
                        {
                            rubies.Direction = snt.Direction;
                        }
                        rubies.unifyDirection();
                    }

                    // Rubies are added to the list before the sentence they annotate.
                    sentences.Add(rubies);
                }

                numDeleted -= rubies.Count;
                veryTotal -= numDeleted;
                rubies = null;
            }

            numDeleted = snt.Count;
            snt.removeLastSpaces();
            if (snt.Count > 0)
            {
                if (snt.Direction == DIR_NONE)
                {
                    if (mFlowDirection == FlowDirection.RightToLeft)
                    {
                        snt.Direction = DIR_VERTICAL;
                    }
                    else
                    {
                        snt.Direction = DIR_HORIZONTAL;
                    }
                    snt.unifyDirection();
                }
                sentences.Add(snt);
            }

            numDeleted -= snt.Count;
            veryTotal -= numDeleted;
            // Leaves snt null and advances the sentence number, so the caller must create a new
            // sentence before adding to it.
            snt = null;
            sntNo++;
        }

        /// <summary>
        /// spaceの大きさを調整する
        /// </summary>
        /// <param name="prev"></param>
        /// <param name="ci"></param>
        private void adjustSpaceSize(PDFCharacterInfo prev, PDFCharacterInfo ci)
        {
            // The tolerance is the previous character's largest edge divided by 9.5; e.g. an edge
            // of 19 gives 2.
            double epsilon = prev.getMaxEdge() / 9.5;
            // Bottoms aligned means a horizontal neighbour. The space is resized to the previous
            // character's height and to half its width for an ASCII space, or the full width for
            // other spaces, if it lies to the right within one width.
            if (Math.Abs(prev.Bottom - ci.Bottom) < epsilon)
            {
                if (ci.Left - prev.Right < prev.Width)
                {
                    if (ci.Left > prev.Left)
                    {
                        double d = prev.Width / ((ci.Code == ' ') ? 2 : 1);
                        ci.setRect(ci.Left, ci.Bottom + prev.Height, ci.Left + d, ci.Bottom);
                    }
                }
            }
            else if (Math.Abs(prev.Left - ci.Left) < epsilon)
            {
                if (prev.Bottom - ci.Top < prev.Height)
                {
                    if (ci.Top < prev.Top)
                    {
                        ci.setRect(ci.Left, ci.Top, ci.Left + prev.Width, ci.Top - prev.Height);
                    }
                }
            }
        }

        /// <summary>
        /// 矩形が同等とみなされる場合も含めて、2文字の位置関係を判定する
        /// </summary>
        /// <param name="prev"></param>
        /// <param name="ci"></param>
        /// <returns></returns>
        private int ambiguousRelation(PDFCharacterInfo prev, PDFCharacterInfo ci)
        {
            char c1 = prev.Code;
            char c2 = ci.Code;
            PDFRect rPrev = new PDFRect(prev);
            switch (c1)
            {
                case 'g':
                case 'j':
                case 'p':
                case 'q':
                case 'y':
                    // For letters with descenders, the compared rectangle keeps only half the
                    // height measured from the top, so the descender does not shift the vertical
                    // centre.
                    rPrev.setRect(prev.Left, prev.Top, prev.Right, prev.Top - (prev.Height / 2));
                    break;
                default:
                    break;
            }
            PDFRect rCi = new PDFRect(ci);
            switch (c2)
            {
                case 'g':
                case 'j':
                case 'p':
                case 'q':
                case 'y':
                    rCi.setRect(ci.Left, ci.Top, ci.Right, ci.Top - (ci.Height / 2));
                    break;
                default:
                    break;
            }

            // Boxes counted as equal need a tie-break by centres. Equal horizontal centres are
            // decided by the vertical order alone, which also avoids dividing by zero below.
            if (PDFRect.contain(rPrev, rCi) == CONTAIN_EQUAL)
            {
                if (rPrev.Center == rCi.Center)
                {
                    if (rPrev.VCenter > rCi.VCenter)
                    {
                        return REL_BOTTOM_TO_NEXT;
                    }
                    else
                    {
                        return REL_TOP_TO_NEXT;
                    }
                }
                else if (rPrev.VCenter == rCi.VCenter)
                {
                    if (rPrev.Center < rCi.Center)
                    {
                        return REL_RIGHT_TO_NEXT;
                    }
                    else
                    {
                        return REL_LEFT_TO_NEXT;
                    }
                }

                // dy is the vertical offset per unit of horizontal offset; e.g. vertical centres
                // 100 and 90 with horizontal centres 50 and 55 give 2, so the next character
                // counts as below.
                double dy = (rPrev.VCenter - rCi.VCenter) / (Math.Abs(rCi.Center - rPrev.Center));
                if (dy >= 1.0)
                {
                    return REL_BOTTOM_TO_NEXT;
                }
                else if (dy <= -1.0)
                {
                    return REL_TOP_TO_NEXT;
                }
                else
                {
                    if (rCi.Center < rPrev.Center)
                    {
                        return REL_LEFT_TO_NEXT;
                    }
                    else
                    {
                        return REL_RIGHT_TO_NEXT;
                    }
                }
            }


            // Rectangles that are not equal are classified by PDFRect.relation.
            return rPrev.relation(rCi);
        }

        /*
         * 文字のつながりチェック
         * 21より21.って感じで連続している場合も含める。
         */
        private bool isConnectableByChar(PDFCharacterInfo prev, PDFCharacterInfo ci, int rel)
        {
            double end;
            double start;
            // The allowed gap is a fraction of the larger edge: 0.75 for side-by-side and 0.5 for
            // stacked. E.g. edges 12 and 10 accept a horizontal gap of 8 (under 9), but not a
            // vertical gap of 8 (not under 6).
            double dMax = Math.Max(prev.getMaxEdge(), ci.getMaxEdge());

            double coef = 1;
            if (rel == REL_RIGHT_TO_NEXT)
            { // 右が前TO今
                coef = 0.75;
                start = ci.Left;
                end = prev.Right;
            }
            else if (rel == REL_BOTTOM_TO_NEXT)
            {// 下が
                coef = 0.5;
                start = prev.Bottom;
                end = ci.Top;
            }
            else
            {
                // Only the right and bottom relations are valid here; any other value throws, and
                // create then returns null.
                throw new InvalidOperationException("サポートしている第3引数はRIGHT_TO_NEXT/DOWN_TO_NEXTのみです。");
            }

            return (start - end) < (dMax * coef);
        }

        /// <summary>
        /// 空のSentenceを作成。Rectの初期化、PDFCharacterInfoの一要素目に
        /// 引数が入る
        /// </summary>
        /// <returns></returns>
        private PDFSentence newSentence(int sentenceNo, PDFCharacterInfo ci)
        {
            PDFSentence snt = new PDFSentence(sentenceNo);
            snt.add(ci);
            // The sentence's rectangle starts as the first character's box.
            snt.setRect(ci.Left, ci.Top, ci.Right, ci.Bottom);
            return snt;
        }
    }
}
