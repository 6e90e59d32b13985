/*
 * A single flippable card that opens when its button is released. Flip rotates to 90 degrees,
 * jumps to -90, swaps the sprite, text and alpha, then rotates back to 0, so the face changes
 * while the card is edge-on. isFliping blocks overlapping flips. isClose toggles only when the
 * second half ends, and at that point an opening card raises onFlipOpenFinish.
 */
using System;
using UnityEngine;

public class Evlevio_Card : MonoBehaviour
{
    public tk2dSprite sprite;
    public tk2dUIItem button;
    public EasyFontTextMesh text;

    public Action onFlipOpenFinish;

    private bool isClose;
    private bool isFliping;

    public void Start()
    {
        button.OnUp += () => { FlipOpen(); };

        isClose = true;
        isFliping = false;
        text.gameObject.SetActive(false);
    }

    public void FlipClose()
    {
        if (isClose) return;

        Flip();
    }

    public void FlipOpen()
    {
        if (!isClose) return;

        Flip();
    }

    public void Flip()
    {
        if (isFliping) return;
        isFliping = true;

        LeanTween.rotateY(this.gameObject, 90, .2f).setOnComplete(() =>
        {
            gameObject.transform.rotation = Quaternion.Euler(0, -90, 0);

            // isClose still holds the state from before this flip, so a closed card gets the front
            // sprite and its text shown.
            sprite.SetSprite(isClose ? "card_front" : "card_back");
            text.gameObject.SetActive(isClose);
            LeanTween.value(gameObject, isClose ? 1 : 0, isClose ? 0 : 1, .5f).setOnUpdate((float alpha) =>
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            });

            // text.Text must parse as an int; the displayed value counts from 1 up to it.
            LeanTween.value(gameObject, 1, int.Parse(text.Text), .5f).setOnUpdate((float number) =>
            {
                text.Text = ((int)number).ToString();
            });

            LeanTween.rotateY(this.gameObject, 0, .2f).setOnComplete(() =>
            {
                if (isClose)
                {
                    // Invoked directly, so a subscriber has to be attached before any card opens.
                    onFlipOpenFinish();
                }

                isFliping = false;
                isClose = !isClose;
            });
        });
    }
}
