/*
 * Extension that cuts a string into consecutive chunks of a given length, yielding them lazily.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VELRATO
{
	public static class IQHelper
	{
		public static IEnumerable<string> SplitByLength (this string s, int length)
		{
			for (int i=0; i<s.Length; i += length) {
				// When fewer than length characters remain, Substring(i) yields the shorter tail,
				// so "abcde" split by 2 gives "ab", "cd" and "e".
				if (i + length <= s.Length)
					yield return s.Substring (i, length);
				else
					yield return s.Substring (i);
			}
		}
	}
}
