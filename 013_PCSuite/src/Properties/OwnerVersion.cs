/*
 * Exposes fixed owner values as read-only properties that never change at run time.
 */
namespace PCSuite.Properties
{
    public static class OwnerVersion
    {
        public static bool IsOfficial => false;
        public static int OwnerId => 4;
        public static int OwnerSubVersion => 0;
    }
}
