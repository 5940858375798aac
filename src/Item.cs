/*
 * Holds one grid tile's position, type and value badge, and animates it out of and back into the
 * grid. SetInfo places a tile at full scale, DisableItem clears it, and Refill restores it above
 * the grid so it drops back into row y.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    public int x;
    public int y;
    public int type;
    public SpriteRenderer spriteItem;
	public SpriteRenderer spriteValue;
	public int value;

	Sprite _sprite;
	public ParticleSystem eff;
    public bool isEnable = true;

    /// <summary>
    /// Marks the tile as used: hides the value badge, shrinks the tile to nothing over 0.25 s and
    /// plays the burst effect. isEnable stays false until Refill refills the tile.
    /// </summary>
    internal void DisableItem()
    {
        isEnable = false;
        spriteValue.gameObject.SetActive(false);
        LeanTween.scale(spriteItem.gameObject, Vector3.zero, 0.25f);
        eff.Play();
    }
	
	internal void SetInfo( int dx, int dy, int prType, Sprite prSp)
	{
		// SetInfo always starts a tile at value 1, so its badge is hidden.
		value = 1;
		if (value == 1) {
			spriteValue.gameObject.SetActive (false);
		}
		else {
			spriteValue.gameObject.SetActive (true);
			spriteValue.sprite = GamePlayManager.Instance.spriteNumberValue[value + 1];
		}
		_sprite = prSp;
		x = dx; y = dy; type = prType;
		spriteItem.sprite = prSp;
		spriteItem.transform.localScale = Vector3.one;
	}
	
	internal void Refill(int prType, Sprite prSp, int defaultValue = 1)
	{
		value = defaultValue;
		if (value == 1) {
			spriteValue.gameObject.SetActive (false);
		}
		else {
			spriteValue.gameObject.SetActive (true);
			// Values above 1 show a badge whose sprite index is value - 1, so value 2 uses
			// spriteNumberValue[1].
			spriteValue.sprite = GamePlayManager.Instance.spriteNumberValue[value - 1];
		}
		spriteItem.transform.localScale = Vector3.one;
		// The tile starts as far above the top as its row is below it: with Height 8 and y 2 it
		// starts at 8 + 6 = 14, then slides to 2 in 0.2 s. x is centred with integer Width/2.
		var height = GamePlayManager.Instance.setting.Height - y;
		transform.localPosition = new Vector3(x - (GamePlayManager.Instance.setting.Width/2), GamePlayManager.Instance.setting.Height + height);
		LeanTween.moveLocalY(gameObject, y, 0.2f);
		type = prType;
		_sprite = prSp;
		spriteItem.sprite = prSp;
        isEnable = true;
    }
}
