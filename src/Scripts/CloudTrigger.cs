using UnityEngine;

public class CloudTrigger : MonoBehaviour {
 	public Texture2D tutorial;
 	public bool tut;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter (Collider other){
		if(other.gameObject.tag == "Player"){
			tut = true;
		}
	}
	
	void OnGUI(){
		if (tut) {
			GUI.DrawTexture(new Rect(0, 0,Screen.width,Screen.height), tutorial);
			if(Input.GetKey(KeyCode.Escape)){
				Destroy (gameObject);
			}
		}
	}
}
