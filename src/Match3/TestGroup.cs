/*
 * Bit flags for test groups; AB is 1|2 = 3 and ABCD is 15.
 */
namespace Match3
{
    [System.Flags]
    public enum TestGroup
    {
        None = 0,
        A = 1,
        B = 2,
        C = 4,
        D = 8,
        AB = A | B,
        CD = C | D,
        ABC = A | B | C,
        ABCD = A | B | C | D
    }
}
