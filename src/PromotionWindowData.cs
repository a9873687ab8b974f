/*
 * Builds promotion data from the "options" object, resolves the background path against the server
 * domain, and for sale and discount promos starts the sale timer and asks for prices to refresh.
 * Download uses the cache or a PromoBgDownloader. Either path ends in OnLoaded, which sets
 * finished and calls OnBgLoaded.
 */
using System;
using UnityEngine;

public enum EPromoType {
	info,
	sale,
	discount,
	redirect,
}

public class PromotionWindowData {

	public EPromoType promoType;

	public string packet_name = string.Empty;
	public string background_url = string.Empty;
	public string action_url = string.Empty;

	public Texture2D background;
	public bool finished = false;

	public Action OnBgLoaded;

	public PromotionWindowData(JSON json) {
		// Without "options" or "type" the fields keep their defaults: promoType is info, the first
		// enum value, and every address is empty.
		if(!json.fields.ContainsKey("options")) {
			return;
		}
		JSON options = json.ToJSON("options");
		if(!options.fields.ContainsKey("type")) {
			return;
		}
		// Enum.Parse is case-sensitive and throws on a name that is not an EPromoType member.
		promoType = (EPromoType)Enum.Parse(typeof(EPromoType),options.ToString("type"));

		background_url = GameServer.current.domain + options.ToString("background");

		switch(promoType) {
			case EPromoType.sale: 
				TimerSale.StartTimer(options.ToInt("remain_time"));
				EventAggregator.CallEvent(ESlotEvent.SlotEventNeedRefreshPrice);
				break;
			case EPromoType.discount: 
				packet_name = options.ToString("packet_name");
				TimerSale.StartTimer(options.ToInt("remain_time"));
				EventAggregator.CallEvent(ESlotEvent.SlotEventNeedRefreshPrice);
				break;
			case EPromoType.info: 
			case EPromoType.redirect:
				// For info and redirect promos the link is read from the "packet_name" key.
				action_url = options.ToString("packet_name");
				break;
		}

	}

	public void Download() {
		if(GameCache.isCached(background_url)) {
			OnLoaded();
		} 
		else {
			PromoBgDownloader.Init(background_url,OnLoaded,this);
		}
	}

	void OnLoaded() {
		// A successful download has already set background; otherwise it is read from the cache.
		if(background == null) {
			background = GameCache.LoadTexture(background_url);
		}
		finished = true;
		if(OnBgLoaded != null) {
			OnBgLoaded();
		}
	}
}
