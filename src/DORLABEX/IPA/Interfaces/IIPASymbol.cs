using System;

namespace DORLABEX.IPA.Interfaces
{
    /// <summary>
    /// A bond with the inputs of its analytics: settlement date, price input, quantity, and whether to calculate.
    /// </summary>
    public interface IIPASymbol
    {
        string Symbol { get; }
        DateTime SettlementDate { get; }
        EIPAInputType InputType { get; }
        double InputValue { get; }
        EIPAQuantityType QuantityType { get; }
        double Quantity { get; }
        bool Calculate { get; }
    }
}
