/*
 * One clickable rating star. A click invokes OnStarClicked with StarNumber, and Activate and
 * Deactivate switch the image between the chosen sprite and the start sprite. StarNumber is
 * assigned by the code that creates the star.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Star : MonoBehaviour
{
    public Action<int> OnStarClicked;

    [SerializeField] private Image image;
    [SerializeField] private Button starButton;
    [SerializeField] private Sprite startSprite;
    [SerializeField] private Sprite choosedSprite;

    public int StarNumber { get; set; }

    void OnEnable()
    {
        starButton.onClick.AddListener(StarButton_OnClick);
    }

    void OnDisable()
    {
        starButton.onClick.RemoveListener(StarButton_OnClick);
    }

    public void Activate()
    {
        image.sprite = choosedSprite;
    }

    public void Deactivate()
    {
        image.sprite = startSprite;
    }

    void StarButton_OnClick()
    {
        OnStarClicked?.Invoke(StarNumber);
    }
}
