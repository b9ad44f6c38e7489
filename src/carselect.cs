/*
 * Manages one car tile. Start marks a free car (price 0) as owned under a PlayerPrefs key equal to
 * the GameObject's name, and labels the "Price" child. Each FixedUpdate picks between the pro
 * icon, the price, or neither from PlayerPrefs, and sets full alpha when the tile is selected,
 * otherwise half alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class carselect : MonoBehaviour {
    public bool pro;
    public bool active;
    public GameObject Pricetext;
    public GameObject proicon;
    public int itemPrice;

    void Start () {
        if (itemPrice == 0)
        {
            PlayerPrefs.SetInt(this.name, 1);
        }
        Pricetext = transform.Find("Price").gameObject;
        Pricetext.GetComponent<Text>().text = "$" + itemPrice.ToString();
	}
    void FixedUpdate()
    {
        // The purchased "pro" flag unlocks pro-only cars; pro is never set back to true here.
        if (PlayerPrefs.GetInt("pro") > 0)
        {
            pro = false;
        }
        // Ownership is only re-read while unlocked, so active keeps its last value while pro is
        // true.
        if (pro == false)
        {
            if (PlayerPrefs.GetInt(this.name) == 1)
            {
                active = true;
            }
            else
            {
                active = false;
            }
        }
        if (pro == true)
        {
            Pricetext.SetActive(false);
            proicon.SetActive(true);
        }
        else
        {
            proicon.SetActive(false);
            if (active == true)
            {
                Pricetext.SetActive(false);
            }
            else
            {
                Pricetext.SetActive(true);
            }
        }
        // If nothing is selected, the alpha stays as it was.
        if (EventSystem.current.currentSelectedGameObject)
        {
            if (EventSystem.current.currentSelectedGameObject.name == this.name)
            {
                GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, 1);
            }
            else
            {
                GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, .5f);
            }
        }
    }

}
