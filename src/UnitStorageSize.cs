/*
 * Byte counts for binary storage units, each 1024 times the one before.
 */
namespace DALRAREL
{
    public static class UnitStorageSize
    {
        public const long KB = 1024L;
        public const long MB = KB * 1024;
        public const long GB = MB * 1024;
        public const long TB = GB * 1024;
        public const long PB = TB * 1024;
    }
}
