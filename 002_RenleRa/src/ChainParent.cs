/// <summary>
/// Each fixed step runs the inherited QueuePosition, then UpdateChildPosition.
/// </summary>
public class ChainParent: ChainNode {
	void FixedUpdate () {
		QueuePosition();
		UpdateChildPosition();
	}
}
