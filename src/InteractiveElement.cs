/*
 * Base for map objects the player can interact with. Start can block the element's tile and
 * register it with the world, then calls the virtual Init that subclasses override for their
 * setup. The info dialog, world and player are looked up on first use and cached. Act raises
 * onAct, so overrides that call base notify listeners. Static helpers find elements by type or by
 * id.
 */
using UnityEngine;

public class InteractiveElement : AObject {
	public event System.Action<InteractiveElement> onAct;

	public string id;
	public bool obstacle;
	public bool initInWorld;
	
	private InfoDialog infoDialogReference;
	private World worldReference;
	private Player playerReference;

	public class DistanceComparer : System.Collections.Generic.Comparer<InteractiveElement> {
		public Vector3 point;

		public DistanceComparer(Vector3 point){
			this.point = point;
		}

		public override int Compare (InteractiveElement a, InteractiveElement b)
		{
			// Squared distances give the same order as true distances without a square root.
			float da = (point - a.position).sqrMagnitude;
			float db = (point - b.position).sqrMagnitude;
			return da < db ? -1 : da > db ? 1 : 0; 
		}
	}

	protected InfoDialog infoDialog{
		get{
			if(infoDialogReference == null){
				infoDialogReference = UIController.Find<InfoDialog>();
			}
			return infoDialogReference;
		}
	}

	protected World world{
		get{ 
			if(worldReference == null){
				worldReference = World.Find();
			}
			return worldReference;
		}
	}

	protected Player player{
		get{ 
			if(playerReference == null){
				playerReference = Player.Find();
			}
			return playerReference;
		}
	}

	public static T[] FindAll<T>() where T : InteractiveElement{
		return (T[]) FindObjectsOfType(typeof(T));
	}

	public static T Find<T>(string id) where T : InteractiveElement{
		// Returns the first element of type T with a matching id, or null; each call searches the
		// scene again.
		T[] elements = (T[]) FindObjectsOfType(typeof(T));
		for(int i = 0; i < elements.Length; i++){
			if(elements[i].id == id){
				return elements[i];
			}
		}
		return null;
	}

	private void Start(){
		if(obstacle){
			SetObstacle(true);
		}
		if(initInWorld){
			InitInWorld();
		}
		Init();
	}

	public void InitInWorld(){
		world.AddElement(this, position, false);
	}

	public void RemoveFromWorld(){
		world.RemoveElement(this);
	}

	public virtual void Init(){}

	public virtual void Act(Player player){
		if(onAct != null){ onAct(this); }
	}

	public virtual void GetInformation(){
		Debug.Log(name);
	}

	protected void SetObstacle(bool value){
		if(value){
			world.SetObstacle(position);
		}else{
			// Clearing an obstacle sets the tile weight to 1 rather than restoring any earlier
			// weight.
			world.SetWeight(position, 1f);
		}
	}

	[ContextMenu("Set location in the World")]
	protected void SetLocationInWorld(){
		if(world != null){
			position = world.GetPosition(position);
		}
	}

	private void OnDrawGizmosSelected(){
		if(world != null){
			position = world.GetPosition(position);
		}
	}
}
