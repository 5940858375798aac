/*
 * Holds one index cell's images, number label and the data that GridPokidex fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPokidex : MonoBehaviour
{
    public Image imgPoki;
    public Image imgType;
    public Text txtNumber;
    internal PokiInfo info;
    internal string idPoki;
    internal bool isActivate;
    internal byte type;
    public string path;
}
