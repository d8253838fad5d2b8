using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One picture of a PictureKeyDoor, or its switch button.
/// </summary>
public class ClickToChangePic : MonoBehaviour, IPointerClickHandler
{
    public int pictureID;
    PictureKeyDoor door;

    public void Sets(PictureKeyDoor door, Sprite sprite, int id)
    {
        this.door = door;
        pictureID = id;
        if (sprite != null)
        {
            ChangeSprite(sprite);
        }
    }

    public void ChangeSprite(Sprite sprite)
    {
        GetComponent<Image>().sprite = sprite;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // PictureKeyDoor names its switch button so.
        if (name == "SwitchButton")
        {
            door.TryToOpen();
        }
        else
        {
            door.ClickThePicture(this);
        }
    }
}
