/*
 * Shows one shop offer. InitValue reads price, value, saleoff and, for eggs, id from an XML
 * element, and takes the category from the parent element's name. On buy, the Gold, Egg and Energy
 * categories spend the price in gems and grant the goods only when ChangeGem returns true. Gem and
 * Misc do nothing.
 */
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ItemShop : MonoBehaviour {

    public Image imgVp, imgBonus,imgGem;
    public Button btnBuy;
    public Text txtValue, txtPrice;
    private int value;
    private int eggId;
    private float price;
    private float saleoff;

    public string typeItem;

    private void Awake()
    {
        btnBuy.onClick.AddListener(()=>{
            PanelShop.PlayButtonSound();
            // The cast truncates the price, so 9.99 is charged as 9 gems.
            int priceToInt = (int)price;
            switch (typeItem)
            {
                case "Gem"://chua su dung
                    break;
                case "Gold":
                    if (PlayerManager.Instance.ChangeGem(-priceToInt))
                    {
                        PlayerManager.Instance.ChangeGold(value);
                    }
                    break;
                case "Misc":
                    break;
                case "Egg":
                    if (PlayerManager.Instance.ChangeGem(-priceToInt))
                    {
                        // The egg id goes into a static field on BuyEgg before its panel is
                        // enabled, so that panel can read it.
                        BuyEgg.eggId = eggId;
                        PlayerManager.Instance.panelShop.clsBuyEgg.gameObject.SetActive(true);
                    }
                    break;
                case "Energy":
                    if (PlayerManager.Instance.ChangeGem(-priceToInt))
                    {
                        PlayerManager.Instance.ChangeNangLuong(value);
                    }
                    break;
            }
        });
    }

    internal void InitValue(XElement prElement)
    {
        price = float.Parse(prElement.Attribute("price").Value);
        // Gem offers hide the gem icon and show the price with a " $" suffix instead.
        imgGem.enabled = prElement.Parent.Name.ToString() != "Gem";
        if (prElement.Parent.Name.ToString() == "Egg")
        {
            eggId = int.Parse(prElement.Attribute("id").Value);
        }
        txtPrice.text = price + (prElement.Parent.Name.ToString() == "Gem" ? " $" : string.Empty);
        value = int.Parse(prElement.Attribute("value").Value);
        txtValue.text = value + string.Empty;
        saleoff = float.Parse(prElement.Attribute("saleoff").Value);
        imgBonus.enabled = saleoff > 0;
        // A positive saleoff shows the bonus image and turns the price red.
        if (saleoff > 0)
        {
            txtPrice.color = Color.red;
        }
        typeItem = prElement.Parent.Name.ToString();
    }
}
