/*
 * Cross-fades a UI background from one sprite to the next while a wave particle sweeps across it.
 * Start shows a random sprite on the left image. ChangeBackground runs on the A key, and also when
 * called directly. It loads the next sprite into the right image and moves the wave from the right
 * edge to the left with LeanTween. After a short delay it grows the right image's fill while
 * shrinking the left one. When the fill ends, the new sprite is copied back to the left image, so
 * the next change starts from the same layout.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
  public class BackgroundBehavior : MonoBehaviour
  {
    public Image leftImage;
    public Image rightImage;
    public ParticleSystem waveParticle;
    public Vector3 wavePositionOffset;

    public Sprite[] bgSprite;
    private int spriteIndex;
    private bool isTransition;

    private Vector3 startPost;
    private Vector3 endPost;
    public float bgTransitionTime = 2f;
    public float waveExtraTime = 0.4f;

    /// <summary>
    /// Sets half the distance the wave travels. With the defaults of 2 and 0.4 seconds, the wave
    /// starts at x = 3600 / 2 * 2.4 = 4320 and ends at -4320.
    /// </summary>
    private float edgePosition = 3600f;

    // Use this for initialization
    void Start()
    {
      // bgSprite must hold at least one sprite, because the chosen index is read straight away.
      spriteIndex = Random.Range(0, bgSprite.Length);

      leftImage.fillAmount = 1;
      rightImage.fillAmount = 0;
      leftImage.sprite = bgSprite[spriteIndex];

      waveParticle.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
      if (Input.GetKeyDown(KeyCode.A))
      {
        ChangeBackground();
      }
    }

    public void ChangeBackground()
    {
      // Requests are ignored until the wave tween completes, so a second press during the 2.4
      // seconds cannot start overlapping tweens.
      if (isTransition)
        return;

      spriteIndex++;
      if (spriteIndex >= bgSprite.Length)
        spriteIndex = 0;
      rightImage.sprite = bgSprite[spriteIndex];

      waveParticle.gameObject.SetActive(true);
      isTransition = true;

      //Wave Animation
      //x = edgePosition/time * (time + extraTime);
      startPost = new Vector3(edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);
      endPost = new Vector3(-edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);

      LeanTween.value(gameObject, 0, 1, bgTransitionTime + waveExtraTime)
        .setOnUpdate((float t) =>
        {
          waveParticle.transform.localPosition = startPost + ((endPost - startPost) * t) + wavePositionOffset;
        }).setOnComplete(() =>
        {
          isTransition = false;
          waveParticle.gameObject.SetActive(false);
        });

      // The fill starts half of waveExtraTime late and runs for bgTransitionTime. With the
      // defaults it spans 0.2 s to 2.2 s, inside the 2.4 s wave.
      LeanTween.delayedCall(gameObject, waveExtraTime / 2, () =>
      {
        //Image Animation
        LeanTween.value(gameObject, 0, 1, bgTransitionTime).setOnUpdate((float t) =>
        {
          leftImage.fillAmount = 1 - t;
          rightImage.fillAmount = t;
        }).setOnComplete(() =>
        {
          leftImage.sprite = rightImage.sprite;
          leftImage.fillAmount = 1;
          rightImage.fillAmount = 0;
        });
      });
    }
  }
}
