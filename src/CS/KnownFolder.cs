/*
 * Names a fixed set of user folders as enum values, numbered from zero in declaration order.
 */
namespace UPDATEFW.CS
{
    public enum KnownFolder
    {
        Contacts,
        Desktop,
        Documents,
        Downloads,
        Favorites,
        Links,
        Music,
        Pictures,
        SavedGames,
        SavedSearches,
        Videos
    }
}
