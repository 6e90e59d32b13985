/*
 * Builds a spline from eight point transforms and sends four snake segments along it, one after
 * another, facing the direction of travel. The spline is also drawn as a gizmo.
 */
using UnityEngine;


public class PathTesting : MonoBehaviour
{
	
    public Transform[] points;


    public LTSpline spline;
    public GameObject[] snake;

		void Start(){

        // Only the first eight points are used, so points needs at least eight entries.
        Vector3[] pathArray = new Vector3[]{
            points[0].position , points[1].position, points[2].position, points[3].position, points[4].position, points[5].position, points[6].position, points[7].position
        };

        Debug.Log("vector array length: " + pathArray.Length);
        spline = new LTSpline(pathArray);
        LeanTween.moveSpline(snake[0], pathArray, 5.0f).setOrientToPath2d(true);

        // Each later segment starts 0.5 s after the previous one, so the segments trail along the
        // same 5 s path.
        LeanTween.moveSpline(snake[1], pathArray, 5.0f).setOrientToPath2d(true).setDelay(0.5f);
        LeanTween.moveSpline(snake[2], pathArray, 5.0f).setOrientToPath2d(true).setDelay(1.0f);
        LeanTween.moveSpline(snake[3], pathArray, 5.0f).setOrientToPath2d(true).setDelay(1.5f);
		}
    
	
    void OnDrawGizmos()
    {
        // This skips drawing until Start has built the spline.
        if (spline != null)
            spline.gizmoDraw(1.0f);
    }
}
