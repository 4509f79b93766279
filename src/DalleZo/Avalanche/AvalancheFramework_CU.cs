/*
 * Declares a currency code and an ergonomic short and long name. Both are ref-counted status
 * sources with a change event, a snapshot flag and a Refresh call. It also declares an enablement
 * record (ID, description, enabled and real-time flags) and a facet that lists enablement
 * categories and their names and returns a live enablement search for a category.
 */
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.KitSupport;
using System.Windows.Forms;
namespace DalleZo.Avalanche
{
    public interface CurrencyCode : DalleZo.Utility.RefCounted, StatusSource
    {
        string Currency { get; }
        event CurrencyCodeChanged CurrencyCodeChanged;
        bool IsSnapshot { set; get; }
        void Refresh();
    }
    public interface EnablementInfo
    {
        string ID { get; }
        string Description { get; }
        bool Enabled { get; }
        bool RealTime { get; }
    }
    public interface ErgonomicName : DalleZo.Utility.RefCounted, StatusSource
    {
        string ShortName { get; }
        string LongName { get; }
        event ErgonomicNameChanged ErgonomicNameChanged;
        bool IsSnapshot { set; get; }
        void Refresh();
    }
    public interface EnablementInfoSearchFacet
    {
        string[] GetEnablementInfoCategories();
        string[] GetEnablementInfoCategoriesNames();
        LiveEnablementInfoSearch GetEnablementInfoSearchFor(string category);
    }
}
