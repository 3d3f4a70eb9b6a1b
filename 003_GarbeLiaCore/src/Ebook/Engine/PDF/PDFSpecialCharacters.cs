/*
 * Classifies characters taken from a PDF by their code, mostly through membership in fixed lists,
 * Unicode ranges or literal comparisons. isSpecialSizeCharacter also falls back to glyph geometry,
 * canRubyString checks a whole PDFSentence, and isChemicalFormula checks a pair of chars.
 * isPunctuation reads the head of mSpecialSizeCharacters, and isSmallChar builds on isPunctuation
 * and isQuotationCharacter.
 */
using System;
using System.Linq;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
	class PDFSpecialCharacters
	{
		/// <summary>
		/// Order matters here: isPunctuation checks only the first eight entries, ',' through '．',
		/// so inserting anything before them changes that method.
		/// </summary>
		private static char[] mSpecialSizeCharacters = new char[] {
			',','.',':',';','、','。','，','．','…','・','•',
			'\'','"','‘','’','“','”','(',')','（','）','「','」',
			'←','↑','→','↓',
			'-','=','~','^','/','|',
			'ー','―','‐','－','～','￣','＿','＝',
			'ぁ','ぃ','ぅ','ぇ','ぉ','っ',
			'ァ','ィ','ゥ','ェ','ォ','ッ',
			'く','へ','ヘ','ノ',
			'１','一','二','Ⅰ','Ⅱ','ⅰ','ⅱ'
			};
		/// <summary>
		/// Letters accepted as the first character of a pair in isChemicalFormula when a digit from
		/// cion follows.
		/// </summary>
		private const string cchm = "abcdefghiklmnoprstuvyBCFHIKNOPSUVWYａｂｃｄｅｆｇｈｉｋｌｍｎｏｐｒｓｔｕｖｙＢＣＦＨＩＫＮＯＰＳＵＶＷＹ";
		/// <summary>
		/// Digits 2 to 6 in half and full width, used either after a cchm letter or before a csig
		/// sign.
		/// </summary>
		private const string cion = "23456２３４５６";
		private const string csig = "+-＋－";
		private const string shortCharacters = "エコニへべぺヘベペ";
		private const string macronCharacters = "ー―‐－～￣＿＝-=~";
		private const string quotationCharacters = "\'\"‘’“”〝〞";
		public const char HALFWIDTH_SPACE = ' ';
		public const char FULLWIDTH_SPACE = '\u3000';
		public const char HALFWIDTH_LEFT_PARENTHESIS = '(';
		public const char HALFWIDTH_RIGHT_PARENTHESIS = ')';
		public const char FULLWIDTH_LEFT_PARENTHESIS = '（';
		public const char FULLWIDTH_RIGHT_PARENTHESIS = '）';
		public const char OPENING_OR_1st_FOLDED_CORNER_BRACKET = '「';
		public const char FULLWIDTH_RIGHT_FOLDED_CORNER_BRACKET = '」';
		public const char KATAKANA_MIDDLE_POINT = '・';
		private const string connectByTermChars = "春夏秋冬東西南北年月日時分秒火水木金土朝昼夜夕晩明";

		/// <summary>
		/// True when the code is in mSpecialSizeCharacters, or otherwise when the glyph's longer
		/// side is at least 1.8 times its shorter side.
		/// </summary>
		public static bool isSpecialSizeCharacter(PDFCharacterInfo ci)
		{
			int n = mSpecialSizeCharacters.Length;
			for (int i = 0; i < n; i++)
			{
				if (ci.Code == mSpecialSizeCharacters[i])
					return true;
			}
			double size = Math.Max(ci.Width, ci.Height);
			// Width 5 and height 10 give 5 × 1.8 = 9 ≤ 10, so true; width 6 gives 10.8 > 10, so
			// false unless the code is listed.
			if (Math.Min(ci.Width, ci.Height) * 1.8 <= size)
			{
				return true;
			}
			return false;
		}

		public static bool isPunctuation(PDFCharacterInfo ci)
		{
			char code = ci.Code;
			// Entries 0 to 7 are , . : ; 、 。 ， ．, and the fullwidth colon is tested separately.
			for (int i = 0; i < 8; i++)
			{
				if (code == mSpecialSizeCharacters[i]) return true;
			}
			if (code == '：') return true;
			return false;
		}

		public static bool isSmallKana(PDFCharacterInfo ci)
		{
			char code = ci.Code;

			if (code == 'ぁ') return true;
			if (code == 'ぃ') return true;
			if (code == 'ぅ') return true;
			if (code == 'ぇ') return true;
			if (code == 'ぉ') return true;

			if (code == 'ゃ') return true;
			if (code == 'ゅ') return true;
			if (code == 'ょ') return true;
			if (code == 'っ') return true;

			if (code == 'ァ') return true;
			if (code == 'ィ') return true;
			if (code == 'ゥ') return true;
			if (code == 'ェ') return true;
			if (code == 'ォ') return true;

			if (code == 'ャ') return true;
			if (code == 'ュ') return true;
			if (code == 'ョ') return true;
			if (code == 'ッ') return true;
			return false;
		}


		public static bool isShortCharacter(PDFCharacterInfo ci)
		{
			char code = ci.Code;
			return shortCharacters.Contains(code);
		}

		public static bool isMacronCharacter(PDFCharacterInfo ci)
		{
			char code = ci.Code;

			return macronCharacters.Contains(code);
		}

		public static bool isQuotationCharacter(PDFCharacterInfo ci)
		{
			char code = ci.Code;

			return quotationCharacters.Contains(code);
		}

		/// <summary>
		/// True when every character is hiragana, katakana or one of 、 ・ ． .; a sentence with no
		/// characters yields true.
		/// </summary>
		public static bool canRubyString(PDFSentence sentence)
		{
			foreach (PDFCharacterInfo csrc in sentence.Characters)
			{
				char c = csrc.Code;
				if (c != '、' && c != '・' && c != '．' && c != '.')
				{
					// U+3040 to U+30FF spans the Hiragana and Katakana blocks, and the first
					// character outside that range ends the scan with false.
					if (c < '\u3040' || '\u30FF' < c)
					{
						return false;
					}
				}
			}
			return true;
		}

		public static bool isEndingOrConnectiveMark(PDFCharacterInfo ci)
		{
			char code = ci.Code;
			if (code == ')') return true;
			if (code == '）') return true;
			if (code == ']' || code == '］') return true;
			if (code == '」' || code == '｣') return true;
			if (code == '}') return true;
			if (code == '｝') return true;
			if (code == '》') return true;
			if (code == '』') return true;
			if (code == '】') return true;
			if (code == '・') return true;
			return false;
		}

		/// <summary>
		/// Besides left brackets in ASCII, fullwidth and halfwidth forms, '≪' and '※' also return
		/// true.
		/// </summary>
		public static bool isOpeningMark(PDFCharacterInfo ci)
		{
			char code = ci.Code;

			if (code == '(') return true;
			if (code == '（') return true;
			if (code == '[' || code == '［') return true;
			if (code == '「' || code == '｢') return true;
			if (code == '{') return true;
			if (code == '｛') return true;
			if (code == '《') return true;
			if (code == '≪') return true;
			if (code == '『') return true;
			if (code == '【') return true;
			if (code == '※') return true;
			return false;
		}

		/// <summary>
		/// Printable ASCII from '!' (U+0021) to '~' (U+007E); space and every non-ASCII code return
		/// false.
		/// </summary>
		public static bool isHalfsize(PDFCharacterInfo ci)
		{
			return '!'<=ci.Code && !(ci.Code>'~');
		}

		/// <summary>
		/// Digits plus the separators , . and /, so values such as 1,000.5 or 3/4 pass character by
		/// character.
		/// </summary>
		public static bool isHalfsizeNumber(PDFCharacterInfo ci)
		{
			if ('0' <= ci.Code && ci.Code <= '9') return true;
			if (ci.Code == ',') return true;
			if (ci.Code == '.') return true;
			if (ci.Code == '/') return true;
			return false;
		}
		
		/// <summary>
		/// 'O' then '2' passes the first rule and '2' then '+' passes the second; '1' then '+'
		/// fails because 1 is not in cion.
		/// </summary>
		public static bool isChemicalFormula(char c1, char c2)
		{
			if (cchm.Contains(c1) && cion.Contains(c2))
			{
				return true;
			}
			if (cion.Contains(c1) && csig.Contains(c2))
			{
				return true;
			}
			return false;
		}

		public static bool isArabicNumber(PDFCharacterInfo ci)
		{
			char code = ci.Code;
			if ('0' <= code && code <= '9')
			{
				return true;
			}
			if ('０' <= code && code <= '９')
			{
				return true;
			}
			return false;
		}

		public static bool isTermChar(PDFCharacterInfo ci)
		{
			char code = ci.Code;
			if (code == '-') return true;
			if (code == '－') return true;
			if (code == '～') return true;
			return false;
		}
		
		public static bool isConnectByTermChar(PDFCharacterInfo ci)
		{
			char code = ci.Code;
			return connectByTermChars.Contains(code);
		}

		public static bool isExclamationMark(PDFCharacterInfo ci)
		{
			char code = ci.Code;
			return (code == '!' || code == '！');
		}

		public static bool isQuestionMark(PDFCharacterInfo ci)
		{
			char code = ci.Code;
			return (code == '?' || code == '？');
		}

		public static bool isSmallChar(PDFCharacterInfo ci)
		{
			char code = ci.Code;
			return isPunctuation(ci) || isQuotationCharacter(ci) ||
				code=='「' || code == '｢' || 
				code == '」' || code == '｣' ||
				code == '『' || code == '』' ||
				code == '…' ||
				code == '・' || code == '•' ||
				code == '-' || code == '=' || 
				code == '~' || code == '^' ||
				code == '‐' ||
				code == '－';
		}
	}
}
