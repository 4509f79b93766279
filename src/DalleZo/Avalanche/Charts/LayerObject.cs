namespace DalleZo.Avalanche.Charts
{
	/// <summary>
	/// An object drawn on a chart layer: a plotted data source (ChartDataSourceLayerObject) or a study.
	/// </summary>
	public interface LayerObject
	{
	}
}
