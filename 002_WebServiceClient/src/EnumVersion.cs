using System.Runtime.InteropServices;

namespace WebServiceClient
{
    /// <summary>
    /// A version counter. Compare a saved Copy with the live instance to see whether Increment has
    /// run since the copy was taken.
    /// </summary>
    [ComVisible(false)]
    public class EnumVersion
    {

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
        /// Equality compares version numbers, not references.
        /// </summary>
        public static bool operator == (EnumVersion a, EnumVersion b)
        {
            return a._version == b._version;
        }

        public static bool operator != (EnumVersion a, EnumVersion b)
        {
            return ! (a._version == b._version);
        }

        public void Increment()
        {
            ++_version;
        }

        public EnumVersion Copy()
        {
            return new EnumVersion(_version);
        }

        public override int GetHashCode()
        {
            // The hash is the version itself, so instances that compare equal also hash equal.
            return _version;
        }

        public override bool Equals(object obj)
        {
            return _version == (obj as EnumVersion)._version;
        }

    }

}
