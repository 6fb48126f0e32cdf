using UnityEngine;

public class FaceBookHandler : MonoBehaviour {

	public GameObject loginPanel;

	// the sign-in itself is facebook's, we just show our login again
	public void ReopenLogin () {
		Management.instance.GetActivationManager ().Activate (loginPanel);
	}
}
