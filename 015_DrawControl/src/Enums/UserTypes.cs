/*
 * Two user types, stored as 0 for Normal and 1 for Admin.
 */
namespace DrawControl.Enums
{
    public enum UserTypes
    {
        Normal = 0,
        Admin = 1
    }
}
