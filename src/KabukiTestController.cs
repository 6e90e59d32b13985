/*
 * Moves the mascot to one of three battle-point buttons when that button is clicked. One second
 * later it crossfades s1 out and s2 in over one second through their CanvasGroup alpha. OnEnable
 * stores each listener in a field as it is added, so OnDisable can remove the same delegates.
 */
using UnityEngine.UI;
using UnityEngine;

public class KabukiTestController : MonoBehaviour
{
	public GameObject mascot;
    public Button[] battlePoint;
    public GameObject s1;
    public GameObject s2;

    public GameObject character;
    public GameObject[] enemy;

    /// <summary>
    /// RemoveListener only matches the exact delegate instances that were added, so these must stay
    /// set between enable and disable.
    /// </summary>
    private UnityEngine.Events.UnityAction moveTo0, moveTo1, moveTo2;

	void Awake()
	{
		Reset();
	}

	void OnEnable()
	{
		battlePoint[0].GetComponent<Button>().onClick.AddListener(moveTo0 = () =>
		{
			MoveToPoint(0);
		});

        battlePoint[1].GetComponent<Button>().onClick.AddListener(moveTo1 = () =>
        {
			MoveToPoint(1);
        });

        battlePoint[2].GetComponent<Button>().onClick.AddListener(moveTo2 = () =>
        {
			MoveToPoint(2);
        });
	}

	void OnDisable()
	{
		battlePoint[0].GetComponent<Button>().onClick.RemoveListener(moveTo0);
		battlePoint[1].GetComponent<Button>().onClick.RemoveListener(moveTo1);
		battlePoint[2].GetComponent<Button>().onClick.RemoveListener(moveTo2);
	}

	void MoveToPoint(int i)
	{
		Debug.Log(i);
		LeanTween.moveLocal(mascot, battlePoint[i].gameObject.transform.localPosition, 1f);
		// The fade is tied to s1 and starts as the one second move ends.
		LeanTween.delayedCall(s1, 1f, () =>
		{
            LeanTween.value(s1, 1, 0, 1f).setOnUpdate((float val) =>
            {
                // s1 and s2 each need a CanvasGroup, which is fetched on every tween update.
                s1.GetComponent<CanvasGroup>().alpha = val;
            });
            LeanTween.value(s2, 0, 1, 1f).setOnUpdate((float val) =>
            {
                s2.GetComponent<CanvasGroup>().alpha = val;
            });
		});
	}

	void Reset()
	{
		
	}

	void Start()
	{

	}

	void Update()
	{

	}
}
