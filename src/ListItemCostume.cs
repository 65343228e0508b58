/*
 * Drives one costume row in a shop list. SetBase fills the catalog side (name, detail, icon, price
 * icon and price) and resets the button to the buy state; SetData then picks buy, dress or undress
 * from the ownership and equip flags and grays the background for unowned items. Because SetBase
 * always resets to BUY, call it before SetData. Clicking the action button only broadcasts a BUY,
 * DRESS or UNDRESS event carrying this row, leaving the purchase or equip to the listeners. The
 * detail label's color follows the background's gray state.
 */
using UnityEngine;
using System.Collections;

public class ListItemCostume : MonoBehaviour
{
	enum BUTTON_STATE { BUY, DRESS, UNDRESS }
	public enum EVENT { BUY, DRESS, UNDRESS }

	public UISprite bg;
	public UILabel lb_name;
	public UILabel lb_detail;
	public UISprite spr_cost;
	public UILabel lb_cost;
	public UISprite icon;

	public GameObject icon_select;

	public GameObject btn_action;
	public GameObject btn_action_on;

	public GameObject goBuy;
	public GameObject goDress;
	public GameObject goUndress;
	public GameObject goCost;

	public CostumeBase baseData { get; set; }
	public Costume data { get; set; }

	void Start()
	{
		// Recolors the detail label whenever the language-change event fires.
		EventManager.AddListener( GlobalOption.Event.Localize, OnLocalize );

		UIEventListener.Get( btn_action ).onClick = ClickAction;

		// The button is enabled here regardless of data; ClickAction guards against a row that has
		// no data yet.
		SetEnableButton( true );
		SetLocalize();
	}

	void ClickAction( GameObject go )
	{
		if( data == null ) return;

		// Uses the same rule as SetData, so the event sent matches the visible button: not bought
		// gives BUY, bought and equipped gives UNDRESS, bought but unequipped gives DRESS.
		if( data.isBuy )
		{
			if( data.isEquip )
				EventManager.Broadcast<ListItemCostume>( EVENT.UNDRESS, this );
			else
				EventManager.Broadcast<ListItemCostume>( EVENT.DRESS, this );
		}
		else
		{
			EventManager.Broadcast<ListItemCostume>( EVENT.BUY, this );
		}
	}

	/// <summary>
	/// Exactly one of the buy, dress and undress groups is shown. The cost appears only with BUY,
	/// and the select marker only with UNDRESS, which marks the equipped costume.
	/// </summary>
	void SetButtonState( BUTTON_STATE state )
	{
		goCost.SetActive( state == BUTTON_STATE.BUY );
		goBuy.SetActive( state == BUTTON_STATE.BUY );
		goDress.SetActive( state == BUTTON_STATE.DRESS );
		goUndress.SetActive( state == BUTTON_STATE.UNDRESS );

		icon_select.SetActive( state == BUTTON_STATE.UNDRESS );
	}

	void SetEnableButton( bool enable )
	{
		// AddMissingComponent adds a collider if none exists, so enabling or disabling the click
		// works on a fresh button.
		NGUITools.AddMissingComponent<BoxCollider2D>( btn_action ).enabled = enable;
		btn_action_on.SetActive( enable );
	}

	public void SetBase( CostumeBase baseData )
	{
		this.baseData = baseData;

		Defines.LocalizeLabel( lb_name, baseData.nameKey );
		Defines.LocalizeLabel( lb_detail, baseData.detailKey );

		icon.spriteName = baseData.iconName;
		icon.MakePixelPerfect();

		// A price kind with no case here leaves the previous cost sprite in place.
		switch( baseData.priceKind )
		{
			case CostumeBase.PRICE_KIND.COIN:
				spr_cost.spriteName = "icon_coin_s";
				break;

			case CostumeBase.PRICE_KIND.CONTRACT:
				spr_cost.spriteName = "icon_contract";
				break;

			case CostumeBase.PRICE_KIND.RUBY:
				spr_cost.spriteName = "icon_ruby";
				break;
		}

		// "#,##0" groups thousands, so 12500 shows as "12,500" (separator per current culture) and
		// 0 shows as "0".
		lb_cost.text = string.Format( "{0:#,##0}", baseData.priceValue );

		SetButtonState( BUTTON_STATE.BUY );
	}

	public void SetData( Costume data )
	{
		this.data = data;

		if( data.isBuy )
		{
			bg.GrayScale( false );

			if( data.isEquip )
			{
				SetButtonState( BUTTON_STATE.UNDRESS );
			}
			else
			{
				SetButtonState( BUTTON_STATE.DRESS );
			}

		}
		else
		{
			bg.GrayScale( true );

			SetButtonState( BUTTON_STATE.BUY );
		}
	}

	/// <summary>
	/// Reapplies the stored costume, for example after ownership changes; does nothing before the
	/// first SetData.
	/// </summary>
	public void SetData()
	{
		if( data == null ) return;

		SetData( data );
	}

	/// <summary>
	/// Only recolors the detail label; it does not reapply the button state.
	/// </summary>
	public void Refresh()
	{
		OnLocalize();
	}

	void SetLocalize()
	{
		StartCoroutine( IE_OnLocalize() );
	}

	IEnumerator IE_OnLocalize()
	{
		// Waits one frame so the first recolor reads the gray state after setup calls made in the
		// same frame.
		yield return null;

		OnLocalize();
	}

	void OnLocalize()
	{
		// Reads bg.isGray, so it must run after GrayScale has been applied for the current data.
		if( bg.isGray )
			Defines.ColorLabel( lb_detail, "cccccc" );
		else
			Defines.ColorLabel( lb_detail, "b5762b" );
	}
}
