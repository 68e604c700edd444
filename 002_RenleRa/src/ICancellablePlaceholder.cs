/// <summary>
/// A placeholder that can be told, before it wakes, not to produce its content.
/// </summary>
public interface ICancellablePlaceholder
{
	bool cancelled { get; set; }
}
