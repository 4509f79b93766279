using global::WeldeFen;
using Xunit;

namespace BackEnd.Tests.WeldeFen
{
    /// <summary>
    /// The sidebar's favourites: copying a category copies its leaves with their own data.
    /// </summary>
    public class FavouritesTests
    {
        [Fact]
        public void CopiedCategoryKeepsItsFormulaLeaves()
        {
            var category = new FavouritesCategory();
            category.FavItems.Add(FavouriteFormulaLeaf.CreateFavouriteLeaf("A-B", "Spread", category));

            var copy = new FavouritesCategory(category);

            var leaf = Assert.IsType<FavouriteFormulaLeaf>(Assert.Single(copy.FavItems));
            Assert.Equal("Spread", leaf.FormulaName);
            Assert.Equal("A-B", leaf.FormulaText);
            Assert.Same(copy, leaf.Parent);
        }
    }
}
