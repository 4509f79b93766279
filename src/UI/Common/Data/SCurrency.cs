/*
 * Value type holding a currency code, description and country. ToString yields only the code, and
 * only Country can be changed after construction.
 */
namespace UI.Common.Data
{
    public struct SCurrency
    {
        public SCurrency(string code, string description, string country)
            : this()
        {
            this.Code = code;
            this.Description = description;
            this.Country = country;
        }

        public override string ToString()
        {
            return this.Code;
        }

        public string Code { get; private set; }
        public string Description { get; private set; }
        public string Country { get; set; }
    }
}
