using UnityEngine;
 
public class TestEmitter : MonoBehaviour {

	public Transform[] particle;
    public AudioClip sound;
    public string _key;
 
	void  Update (){
        // GetKeyUp is true only on the frame the key is released, so each release spawns one
        // batch.
        if (Input.GetKeyUp(_key)) {
			foreach (Transform t in particle){
				Transform trans = (Transform) Instantiate (t, transform.position, transform.rotation);
				// Also finds emitters on the spawned root object itself, not only on its children.
				Component[] emitters = trans.gameObject.GetComponentsInChildren(typeof(ParticleEmitter));
				foreach(Component c in emitters) {
					ParticleEmitter e = (ParticleEmitter) c;
					e.emit = true;
				}
			}
			if (sound != null) {
               // Plays at the main camera rather than at the spawn point.
               AudioSource.PlayClipAtPoint(sound, Camera.main.transform.position);
			}
		}
	}
}
