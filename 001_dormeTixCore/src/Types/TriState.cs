/*
 * The explicit values fix False at 0, True at 1 and Indeterminate at 2.
 */
namespace dormeTix.Core.Types {
    public enum TriState
    {
        False = 0,
        True = 1,
        Indeterminate = 2,
    }
}
