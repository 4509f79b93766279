namespace UI.Common.Data
{
    //FieldTypeHint
    public enum FieldTypeHint { AutoDetect, TimeSeries, Quotes, Studies, };
}
