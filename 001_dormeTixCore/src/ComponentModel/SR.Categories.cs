/*
 * Holds one public string constant used as a category name key.
 */
namespace dormeTix.Core.ComponentModel
{
    public static class SRCategoryName
    {
        public const string PropertyChanged = "CatPropertyChanged";
    }
}
