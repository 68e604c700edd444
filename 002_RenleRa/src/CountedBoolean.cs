/// <summary>
/// A boolean made of a count: ++ and -- move the count and the value is true while it is above
/// zero, so several holders can set it and it turns false only once all of them have released it.
/// </summary>
public struct CountedBoolean
{
	private int count;

	public CountedBoolean(bool value)
	{
		count = value ? 1 : 0;
	}

	public void ResetToSingleTrue()
	{
		count = 1;
	}

	public static CountedBoolean operator ++(CountedBoolean countedBoolean)
	{
		countedBoolean.count++;
		return countedBoolean;
	}

	public static CountedBoolean operator --(CountedBoolean countedBoolean)
	{
		countedBoolean.count--;
		return countedBoolean;
	}

	public static implicit operator bool(CountedBoolean countedBoolean)
	{
		return countedBoolean.count > 0;
	}
}
