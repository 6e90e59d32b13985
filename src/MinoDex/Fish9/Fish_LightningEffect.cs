/*
 * Stretches a lightning sprite from the launcher to a target and hides itself once the target is
 * gone. ShotTarget starts it, because Update does not run on an inactive object.
 */
using UnityEngine;
namespace MinoDex.Fish9
{
public class Fish_LightningEffect : MonoBehaviour
{
    public Transform launcherTransform;
    private Transform targetTransform;

    public RectTransform lightningTransform;

    private Canvas parentCanvas;

    private void Awake()
    {
        parentCanvas = GetComponentInParent<Canvas>();
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (targetTransform != null)
            UpdateLightningEffect();
        else
            gameObject.SetActive(false);
    }

    private bool flipC = false;
    public void ShotTarget(Transform target,bool flip)
    {
        targetTransform = target;
        flipC = flip;
        if (targetTransform != null)
            UpdateLightningEffect();
        else
            gameObject.SetActive(false);
    }

    private void UpdateLightningEffect()
    {
        gameObject.SetActive(true);
        gameObject.transform.position = launcherTransform.position;
        if (!flipC)
        {
            Vector2 lanchTarget = targetTransform.position - launcherTransform.position;
            // Atan2 measures from the +x axis and the sprite runs along local +y, hence the -90: a
            // target straight above gives 90 - 90 = 0. The flip branch turns a further 180
            // degrees.
            gameObject.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(lanchTarget.y, lanchTarget.x) * Mathf.Rad2Deg - 90);
            // Height turns world distance into canvas units by dividing by the canvas scale, then
            // takes 85%. For example, 5 units at scale 0.01 gives 500 × 0.85 = 425.
            lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, lanchTarget.magnitude / parentCanvas.transform.localScale.y * 0.85f);
        }
        else
        {
            Vector2 lanchTarget = targetTransform.position - launcherTransform.position;
            gameObject.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(lanchTarget.y, lanchTarget.x) * Mathf.Rad2Deg - 90 - 180);
            lightningTransform.sizeDelta = new Vector2(lightningTransform.sizeDelta.x, lanchTarget.magnitude / parentCanvas.transform.localScale.y * 0.85f);
        }
    }
}
}
