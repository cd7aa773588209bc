/*
 * Marks a collider object as the spot where a given inventory object can be placed, and caches its
 * collider so other code can read it.
 */
using UnityEngine;

/// <summary>
/// Miesto, na ktore sa da polozit dany inventory item.
/// </summary>
[RequireComponent(typeof(Collider))]
public class InvItemPlace : MonoBehaviour
{
	[SerializeField]
	private InventoryObject _itemToPlace;

	public const string InvItemPlaceLayerName = "InvItemPlace";

	private Collider _invItemPlaceCollider;
	public Collider InvItemPlaceCollider
	{
		get { return _invItemPlaceCollider; }
		private set { _invItemPlaceCollider = value; }
	}
	public InventoryObject ItemToPlace
	{
		get { return _itemToPlace; }
		set { _itemToPlace = value; }
	}
	private void Awake()
	{
		// A layer mismatch only logs a warning; the object still works.
		if (gameObject.layer != LayerMask.NameToLayer(InvItemPlaceLayerName))
		{
			Logging.LogWarning("Inv Item Place " + name + " ma pravdepodobne zle priradeny layer!", 11);
		}
	}

	private void Start()
	{
		// InvItemPlaceCollider stays null until Start runs.
		InvItemPlaceCollider = GetComponent<Collider>();
	}
}
