using UnityEngine;
using ValbeTia;

namespace ValbeTia
{
public class StagingTestLoadingIndicator : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        // Shown once at start; nothing here hides it again.
        LoadingIndicatorManager.Show();
	}
}
}
