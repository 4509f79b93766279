/*
 * Immutable pair of a token type and a string value with value-based equality, so equal tokens
 * behave as one key in sets and dictionaries.
 */
namespace com.dallezo.jmafkit.marketcenter.liberator.objects
{
  class DescriptionToken
  {
    public readonly EDescriptionTokenType type;

    public readonly string value;

    public DescriptionToken(EDescriptionTokenType type, string value)
    {
      this.type = type;
      this.value = value;
    }

    public override string ToString()
    {
      return string.Format("DescriptionToken {{ type: {0}, value: {1} }}", type.ToString(), value);
    }

    public override bool Equals(object o)
    {
      if (this == o)
        return true;
      if (o == null || GetType() != o.GetType())
        return false;
      DescriptionToken that = (DescriptionToken)o;
      return type == that.type && value == that.value;
    }

    public override int GetHashCode()
    {
      // Hashing needs a non-null value, while Equals compares values with string == and accepts
      // nulls.
      return type.GetHashCode() + 23 * value.GetHashCode();
    }
  }
}
