/*
 * Validates strings one character at a time. One check rejects surrogates, certain Unicode
 * categories and listed code units, while the others accept only digits or a restricted
 * lowercase-and-digit alphabet. Each public check returns at the first character that decides the
 * answer, and the static constructor fills both lookup tables before any call. Base64-to-UTF-8
 * decoding is a separate helper.
 */
using System;
using System.Text;
using System.Globalization;

public class CheckString
{
	/// <summary>
	/// Must stay sorted ascending because isEmoji looks values up with Array.BinarySearch, which
	/// can miss entries in an unsorted array.
	/// </summary>
	private static readonly UInt16[] arrayEmoji;
 	/// <summary>
 	/// Characters excluded from the a-z, 0-9 range accepted by isKantanIDChar.
 	/// </summary>
 	private static readonly char[] arrayKantanIDException;
    
 	static CheckString ()
	{
 		//配列の値は小さい順にすること
		arrayEmoji = new UInt16[] {
			0x2002, 0x2003, 0x2005, 0x203C, 0x2049, 0x2139, 0x2194,
			0x2195, 0x2196, 0x2197, 0x2198, 0x2199, 0x21A9, 0x21AA,
			0x231A, 0x231B, 0x23E9, 0x23EA, 0x23EB, 0x23EC, 0x23F0,
			0x23F3, 0x24C2, 0x25AA, 0x25AB, 0x25B6, 0x25C0, 0x25FB,
			0x25FC, 0x25FD, 0x25FE, 0x2600, 0x2601, 0x260E, 0x2611,
			0x2614, 0x2615, 0x261D, 0x263A, 0x2648, 0x2649, 0x264A,
			0x264B, 0x264C, 0x264D, 0x264E, 0x264F, 0x2650, 0x2651,
			0x2652, 0x2653, 0x2660, 0x2663, 0x2665, 0x2666, 0x2668,
			0x267B, 0x267F, 0x2693, 0x26A0, 0x26A1, 0x26AA, 0x26AB,
			0x26BD, 0x26BE, 0x26C4, 0x26C5, 0x26CE, 0x26D4, 0x26EA,
			0x26F2, 0x26F3, 0x26F5, 0x26FA, 0x26FD, 0x2702, 0x2705,
			0x2708, 0x2709, 0x270A, 0x270B, 0x270C, 0x270F, 0x2712,
			0x2714, 0x2716, 0x2728, 0x2733, 0x2734, 0x2744, 0x2747,
			0x274C, 0x274E, 0x2753, 0x2754, 0x2755, 0x2757, 0x2764,
			0x2795, 0x2796, 0x2797, 0x27A1, 0x27B0, 0x27BF, 0x2934,
			0x2935, 0x2B05, 0x2B06, 0x2B07, 0x2B1B, 0x2B1C, 0x2B50,
			0x2B55, 0x3030, 0x303D, 0x3297, 0x3299
		};

		arrayKantanIDException = new char[]{'i', 'l', 'o', '0','1'};

	}

	#region public method

	/// <summary>
	/// Base64デコード
	/// </summary>
	/// <param name="s">Base64文字列</param>
	public static string DecodeBase64(string s)
	{
		// Throws FormatException for input that is not valid Base64, and the decoded bytes are
		// read as UTF-8.
		return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(s));
	}

	/// <summary>
	/// ホワイトスペースか？
	/// </summary>
	public static bool IsNullOrWhiteSpace(string s)
	{
		// Null and empty input both reach the final true, as does a string of only spaces or tabs.
		if(s != null)
		{
			foreach (char c in s)
			{
				if (!Char.IsWhiteSpace(c))
				{
					return false;
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// 禁止文字が混入してたらtrue
	/// </summary>
	/// <param name="s">検証対象文字</param>
	public static bool IsInvalidString(string s){

		// A null s throws here. Each check works on single UTF-16 units, so any character outside
		// the Basic Multilingual Plane is rejected through its surrogate halves.
		foreach (char c in s) 
		{

			if(isSurrogate(c)
			   || isInvalidUnicodeCategory(c)
			   || isEmoji(c))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 文字列は０～９までの文字ですか？
	/// </summary>
	/// <param name="s">文字列</param>
	public static bool IsDigitString(string s) 
	{
		// Empty input is rejected, unlike in IsNullOrWhiteSpace: "123" passes and "12a" fails at
		// 'a'.
		if (string.IsNullOrEmpty(s)) 
		{
			return false;
		}

		foreach (char c in s) 
		{
			if (!isDigit(c))
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Example: "ab2" passes, "a1" fails on the excluded '1', and uppercase "AB" fails because only
	/// lowercase a-z is in range.
	/// </summary>
	public static bool IsKantanIDString(string s) {
		if (string.IsNullOrEmpty(s)) 
		{
			return false;
		}
		
		foreach (char c in s) 
		{
			if (!isKantanIDChar(c))
			{
				return false;
			}
		}

		return true;
	}

	#endregion

	#region private method

	/// <summary>
	/// SurrogateChar?
	/// SurrogateCharの特徴として0xD800-0xDFFFのどれかに該当するのでそれ以外ならFalse
	/// </summary>
	/// <param name="c">文字</param>
	private static bool isSurrogate(char c)
	{
		return Char.IsSurrogate(c);
	}

	private static bool isDigit(char c){
		// Char.IsDigit accepts any Unicode decimal digit, not only ASCII 0-9, so full-width digits
		// pass here.
		return Char.IsDigit (c);
	}

	private static bool isLowercaseLetter(char c){
		// LowercaseLetter covers more than a-z, for example accented letters.
		UnicodeCategory uc = Char.GetUnicodeCategory(c);
		return (uc == UnicodeCategory.LowercaseLetter);
	}

	/// <summary>
	/// 不正なUnicodeカテゴリ:NonSpacingMark/SpacingCombiningMark/EnclosingMark/LineSeparator/ParagraphSeparator/Control
	/// </summary>
	/// <returns><c>true</c>, if invalid unicode category was ised, <c>false</c> otherwise.</returns>
	/// <param name="c">文字</param>
	private static bool isInvalidUnicodeCategory(char c)
	{
		UnicodeCategory uc = Char.GetUnicodeCategory(c);
		// Combining marks are rejected on their own, so text written with a separate accent mark
		// fails while a single precomposed letter passes. Control includes tab and newline.
		switch (uc) {
		case UnicodeCategory.NonSpacingMark:
		case UnicodeCategory.SpacingCombiningMark:
		case UnicodeCategory.EnclosingMark:
		case UnicodeCategory.LineSeparator:
		case UnicodeCategory.ParagraphSeparator:
		case UnicodeCategory.Control:
			return true;
		}
		return false;
		
	}

	private static bool isEmoji(char c){
		// The char's UTF-16 code unit is compared directly, so only characters stored as one code
		// unit can match.
		UInt16 check = Convert.ToUInt16(c);
		//Array.BinarySearchの戻り値は一致すればゼロまたは正のインデックス
		if (Array.BinarySearch(arrayEmoji, check) >= 0) {
			return true;
		}
		return false;
	}

	private static bool isKantanIDChar(char c){
		//a～z,0～9,ただし以下を除く
		//小文字のI,L,O
		//数字の0,1
		if (((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z'))) {
			//配列内になければTrue 
			int index = Array.IndexOf<char> (arrayKantanIDException, c);
			// IndexOf returns -1 when c is not in the exception list, so any other in-range
			// character is accepted.
			return index < 0;
		}
		return false;
	}
	

	#endregion


}
