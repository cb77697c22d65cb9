/*
 * Orders objects by the length of their ToString text, longest first, for use with non-generic
 * sorting.
 */
using System.Collections;

namespace FenreLin
{
    internal class LengthComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            return ((new CaseInsensitiveComparer()).Compare(y.ToString().Length, x.ToString().Length));
        }
    }

}
