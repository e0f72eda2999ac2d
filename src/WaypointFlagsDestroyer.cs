using UnityEngine;

/// <summary>
/// The two flags of a gate. One of flagMeshes is shown, chosen by the gate's place in the level.
/// </summary>
public class WaypointFlagsDestroyer : MonoBehaviour
{
	public GameObject FlagLeft;
	public GameObject FlagRight;
	public GameObject[] flagMeshes;
	
	public int Penalty { get; private set; }
	
	/// <summary>
	/// Shows mesh index and hides the rest; an index past the list shows none.
	/// </summary>
	public void SetFlagMesh(int index)
	{
		for(int i = 0; i < flagMeshes.Length; ++i)
		{
			flagMeshes[i].SetActive(i == index);
		}
	}
	
	public void SetFlagPenalty(int penalty)
	{
		Penalty = penalty;
	}
}
