/*
 * Holds an integer version counter that compares by value. A caller can take a Copy as a snapshot,
 * Increment the original on each change, and compare the two with == or Equals to see whether
 * anything changed in between.
 */
using System.Runtime.InteropServices;

namespace WebServiceClient
{
    [ComVisible(false)]
    public class EnumVersion
    {

        /// <summary>
        /// Starts at zero for a public instance; only Increment and the private copying constructor
        /// change it.
        /// </summary>
        private int _version;

        public EnumVersion()
        {
            ;
        }

        private EnumVersion(int version)
        {
            _version = version;
        }

        /// <summary>
        /// Equality compares version numbers, not references; null equals only null.
        /// </summary>
        public static bool operator == (EnumVersion a, EnumVersion b)
        {
            if ((object)a == null || (object)b == null)
                return (object)a == (object)b;
            return a._version == b._version;
        }

        public static bool operator != (EnumVersion a, EnumVersion b)
        {
            return ! (a == b);
        }

        public void Increment()
        {
            ++_version;
        }

        public EnumVersion Copy()
        {
            return new EnumVersion(_version);
        }

        /// <summary>
        /// The hash is the counter itself, so equal versions always hash alike, as Equals requires.
        /// </summary>
        public override int GetHashCode()
        {
            return _version;
        }

        public override bool Equals(object obj)
        {
            return obj is EnumVersion && _version == ((EnumVersion)obj)._version;
        }

    }

}
