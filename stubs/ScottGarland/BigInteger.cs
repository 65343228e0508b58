// Stand-in for ScottGarland.BigInteger (arbitrary-size integer): hands on to System.Numerics.BigInteger.
namespace ScottGarland
{
	public class BigInteger
	{
		readonly System.Numerics.BigInteger value;

		BigInteger(System.Numerics.BigInteger value) { this.value = value; }

		public BigInteger(string digits) { value = System.Numerics.BigInteger.Parse(digits, System.Globalization.CultureInfo.InvariantCulture); }

		public static implicit operator BigInteger(long value) { return new BigInteger(new System.Numerics.BigInteger(value)); }

		public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.value + b.value); }

		public override string ToString() { return value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
	}
}
