/*
 * Contest levels and types, numbered from 1, so zero names neither.
 */
namespace GARRAREX.Contests
{
    public enum eContestLevel
    {
        Bronze = 1,
        Silver = 2,
        Gold = 3,
    }

    public enum eContestTypes{
        FashionGame = 1,
        Unknown,
    }
}
