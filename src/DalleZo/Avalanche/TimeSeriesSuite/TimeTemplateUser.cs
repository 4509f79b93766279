/*
 * Holds a time template string and its entry description; SetTimeTemplate replaces the template,
 * given a Kit and the series properties.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeTemplateUser {
    string TimeTemplate { get; }
    string TimeTemplateEntryDescription { get; }
    void SetTimeTemplate(string newTimeTemplate, Kit kit,
      TimeSeriesProperties properties);
  }
}
