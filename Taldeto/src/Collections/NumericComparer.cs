using System;
using System.Collections;

namespace Taldeto.Collections
{
    /// <summary>
    /// Compares strings so that runs of digits are ordered by their value, e.g. COM2 before COM10.
    /// </summary>
    [CLSCompliant(true)]
    public class NumericComparer : IComparer
    {
        #region Methods

        public int Compare(object x, object y)
        {
            string a = (string)x;
            string b = (string)y;
            if (a == null || b == null)
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);

            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (Char.IsDigit(a[i]) && Char.IsDigit(b[j]))
                {
                    // Leading zeros are skipped; the longer run of digits is then the larger
                    // number, and runs of equal length compare digit by digit.
                    while (i < a.Length && a[i] == '0') i++;
                    while (j < b.Length && b[j] == '0') j++;
                    int startA = i, startB = j;
                    while (i < a.Length && Char.IsDigit(a[i])) i++;
                    while (j < b.Length && Char.IsDigit(b[j])) j++;
                    int result = (i - startA).CompareTo(j - startB);
                    if (result == 0)
                        result = String.CompareOrdinal(a, startA, b, startB, i - startA);
                    if (result != 0)
                        return result;
                }
                else
                {
                    int result = a[i].CompareTo(b[j]);
                    if (result != 0)
                        return result;
                    i++;
                    j++;
                }
            }
            return (a.Length - i).CompareTo(b.Length - j);
        }

        #endregion
    }
}
