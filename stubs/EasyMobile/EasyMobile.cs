// Stands in for Easy Mobile (native share, rating, privacy consent, in-app purchasing helpers).
// The game only imports the namespace and calls none of it, so this type just makes the namespace exist.
namespace EasyMobile
{
    public static class RuntimeManager
    {
    }
}
