/*
 * Three hit-test choices; Contains is value zero and so the default.
 */
namespace dormeTix.Core.Utilities {
    public enum HitTestMethod {
        Contains,
        Distance,
        Intersects,
    }
}
