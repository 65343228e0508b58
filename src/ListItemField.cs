/*
 * Drives one map row in a field list. SetBase fills the name, price icon and price; SetData, which
 * reads baseData and so must come after SetBase, chooses the icon, gray background, button state,
 * button enablement and detail text from the lock, here and clear flags. A click broadcasts MOVE
 * for a cleared field or TICKET_BUY for an uncleared one and is ignored for locked or current
 * fields. Coin update events re-check whether an uncleared field's ticket is affordable.
 * OnLocalize colors the detail label and, while its text still holds placeholders, fills them with
 * item level, rail speed and a build bonus.
 */
using UnityEngine;
using System.Collections;

public class ListItemField : MonoBehaviour
{
	enum BUTTON_STATE { LOCK, TICKET, HERE, MOVE }
	public enum EVENT { UNLOCK, MOVE, TICKET_BUY }

	public UISprite bg;
	public UILabel lb_name;
	public UILabel lb_detail;
	public UISprite spr_cost;
	public UILabel lb_cost;
	public UISprite icon;

	public GameObject icon_select;

	public GameObject btn_action;
	public GameObject btn_disable;

	public GameObject goTicket;
	public GameObject goLock;
	public GameObject goHere;
	public GameObject goMove;
	public GameObject goCost;

	public FieldBase baseData { get; set; }
	public Field data { get; set; }

	void Awake()
	{
		// Shows the locked-map name until SetBase replaces it with the field's own name key.
		Defines.LocalizeLabel( lb_name, Defines.CSVFormat( Defines.CSV.Name_Map_Lock ) );
	}

	void Start()
	{
		EventManager.AddListener( GlobalOption.Event.Localize, OnLocalize );
		// Re-evaluates ticket affordability each time the coin total changes.
		EventManager.AddListener( CoinController.EVENT.UPDATE_COIN, CheckButton );

		UIEventListener.Get( btn_action ).onClick = ClickAction;

		SetLocalize();
	}

	void ClickAction( GameObject go )
	{
		if( data == null ) return;

		// These checks repeat what the disabled collider already blocks, so a stray click still
		// sends nothing for current or locked fields.
		if( data.isHere ) return;
		if( data.isLock ) return;

		if( data.isClear )
			EventManager.Broadcast<ListItemField>( EVENT.MOVE, this );
		else
			EventManager.Broadcast<ListItemField>( EVENT.TICKET_BUY, this );
	}

	/// <summary>
	/// The cost group appears only in the TICKET state; the select marker only in HERE.
	/// </summary>
	void SetButtonState( BUTTON_STATE state )
	{
		goLock.SetActive( state == BUTTON_STATE.LOCK );
		goTicket.SetActive( state == BUTTON_STATE.TICKET );
		goHere.SetActive( state == BUTTON_STATE.HERE );
		icon_select.SetActive( state == BUTTON_STATE.HERE );
		goMove.SetActive( state == BUTTON_STATE.MOVE );
		goCost.SetActive( state == BUTTON_STATE.TICKET );
	}

	void SetEnableButton( bool enable )
	{
		NGUITools.AddMissingComponent<BoxCollider2D>( btn_action ).enabled = enable;
		// Unlike the costume row, a separate overlay is shown while the button is disabled.
		btn_disable.SetActive( !enable );
	}

	public void SetBase( FieldBase baseData )
	{
		this.baseData = baseData;

		Defines.LocalizeLabel( lb_name, baseData.nameKey );

		switch( baseData.priceKind )
		{
			case FieldBase.PRICE_KIND.COIN:
				spr_cost.spriteName = "icon_coin_s";
				break;

			case FieldBase.PRICE_KIND.CONTRACT:
				spr_cost.spriteName = "icon_contract";
				break;

			case FieldBase.PRICE_KIND.RUBY:
				spr_cost.spriteName = "icon_ruby";
				break;
		}

		lb_cost.text = string.Format( "{0:#,##0}", baseData.priceValue );
	}

	public void SetData( Field data )
	{
		this.data = data;

		// The normal icon appears only for an unlocked and cleared field; otherwise the lock icon
		// is used.
		if( data.isLock || !data.isClear )
		{
			icon.spriteName = baseData.iconLockName;
			icon.MakePixelPerfect();
		}
		else
		{
			icon.spriteName = baseData.iconName;
			icon.MakePixelPerfect();
		}

		// Locked: LOCK, gray, disabled. Current: HERE, disabled. Cleared: MOVE, enabled.
		// Otherwise: TICKET, gray, enabled only when coins cover the price.
		if( data.isLock )
		{
			bg.GrayScale( true );
			SetButtonState( BUTTON_STATE.LOCK );
			SetEnableButton( false );

			// The locked detail text is the lock-detail key format with this field's ID
			// substituted.
			Defines.LocalizeLabel( lb_detail, string.Format( Defines.CSVFormat( Defines.CSV.Name_Map_Lock_Detail ), baseData.ID ) );
		}
		else
		{
			if( data.isHere )
			{
				SetButtonState( BUTTON_STATE.HERE );
				SetEnableButton( false );

				bg.GrayScale( false );
			}
			else if( data.isClear )
			{
				SetButtonState( BUTTON_STATE.MOVE );
				SetEnableButton( true );

				bg.GrayScale( false );
			}
			else
			{
				// Sets the enabled state from the coin check; SetButtonState below changes only
				// which groups are visible.
				CheckButton();

				bg.GrayScale( true );
				SetButtonState( BUTTON_STATE.TICKET );
			}

			Defines.LocalizeLabel( lb_detail, baseData.detailKey );
		}
	}

	public void SetData()
	{
		if( data == null ) return;

		SetData( data );
		// Unlike SetData(Field), this also recolors the detail and fills its placeholders.
		OnLocalize();
	}

	public void Refresh()
	{
		SetData();
	}

	void CheckButton()
	{
		if( data == null ) return;

		if( data.isLock ) return;
		if( data.isHere ) return;
		if( data.isClear ) return;

		// Example: price 1000 with 999 coins disables the button; with 1000 coins it is enabled.
		if( baseData.priceValue > (long)UserData.Instance.coin )
			SetEnableButton( false );
		else
			SetEnableButton( true );
	}

	void SetLocalize()
	{
		StartCoroutine( IE_OnLocalize() );
	}

	IEnumerator IE_OnLocalize()
	{
		yield return null;

		OnLocalize();
	}

	void OnLocalize()
	{
		if( bg.isGray )
			Defines.ColorLabel( lb_detail, "cccccc" );
		else
			Defines.ColorLabel( lb_detail, "b5762b" );


		if( baseData == null ) return;
		// After formatting, "{0}" is gone from the text, so repeated calls leave an already filled
		// label alone.
		if( lb_detail.text.IndexOf( "{0}" ) == -1 ) return;

		// A positive build level is appended as "(+n)", for example 3 gives "(+3)"; otherwise the
		// third placeholder is filled with an empty string.
		int buildPower = UserData.Instance.GetBuildLevelForPower( 2 );

		if( buildPower > 0 )
		{
			string build = string.Format( "(+{0})", buildPower );

			lb_detail.text = string.Format( lb_detail.text,
			                                Defines.HexToString( baseData.itemLevel, "00ffff" ),
			                                Defines.HexToString( baseData.railSpeed, "00ffff" ),
			                                Defines.HexToString( build, "ffff00" ) );
		}
		else
		{
			lb_detail.text = string.Format( lb_detail.text,
			                                Defines.HexToString( baseData.itemLevel, "00ffff" ),
			                                Defines.HexToString( baseData.railSpeed, "00ffff" ),
			                                string.Empty );
		}
	}
}
