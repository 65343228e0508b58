// Stand-in for Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): plain holders of their value
// with the conversions and operators the game uses.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		/// <summary>
		/// The value sits here in the clear, unlike Anti-Cheat Toolkit, which stores it encrypted
		/// and reports memory edits to ObscuredCheatingDetector, so nothing is ever detected here.
		/// </summary>
		readonly int value;
		ObscuredInt(int value) { this.value = value; }
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt o) { return o.value; }
		public static ObscuredInt operator ++(ObscuredInt o) { return new ObscuredInt(o.value + 1); }
		public static ObscuredInt operator --(ObscuredInt o) { return new ObscuredInt(o.value - 1); }
		public override bool Equals(object obj) { return obj is ObscuredInt o && o.value == value; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredLong
	{
		readonly long value;
		ObscuredLong(long value) { this.value = value; }
		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
		public static implicit operator long(ObscuredLong o) { return o.value; }
		public static ObscuredLong operator ++(ObscuredLong o) { return new ObscuredLong(o.value + 1); }
		public static ObscuredLong operator --(ObscuredLong o) { return new ObscuredLong(o.value - 1); }
		public override bool Equals(object obj) { return obj is ObscuredLong o && o.value == value; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredFloat
	{
		readonly float value;
		ObscuredFloat(float value) { this.value = value; }
		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat o) { return o.value; }
		public override bool Equals(object obj) { return obj is ObscuredFloat o && o.value.Equals(value); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}

	public sealed class ObscuredString
	{
		readonly string value;
		ObscuredString(string value) { this.value = value; }
		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString o) { return (object)o == null ? null : o.value; }
		public override bool Equals(object obj) { return obj is ObscuredString o && o.value == value; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value; }
	}
}
