namespace Phonics
{
    /// <summary>
    /// Grades in GradeInfo order, best first.
    /// </summary>
    public enum GradeType
    {
        S,
        A,
        B,
        C,
        D
    }
}
