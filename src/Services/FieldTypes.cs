namespace SYTAREX.Services
{
    /// <summary>
    /// The kind of value a filter field holds. DateValue is a date stored as an int written yyyyMMdd.
    /// </summary>
    public enum FieldTypes
    {
        Text,
        Number,
        Date,
        DateValue,
        Bool
    }
}
