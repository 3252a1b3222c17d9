/*
 * Wraps a campaign row with getters that read the row on each access. isTweet is true for any
 * nonzero is_tweet and stays false when the key is absent.
 */
using System;

public class MstTwitterCampaignData {
	
	public MstTwitterCampaignData( AppData appData){
		this.appData = appData;

		// isTweetはサーバーからの明示が必要
		this.appData.GetData( "is_tweet",( AppData val ) => { isTweet = (int)val == 0 ? false : true ; } ) ;
	}

	public AppData appData{get;private set;}

	// マスタデータ
	public int twitterCampaignId{get{ return (int)appData["twitter_campaign_id"]; }}
	public int apNum{get{ return (int)appData["ap_num"]; }}
	public string tweetText{get{ return (string)appData["tweet_text"]; }}
	public string imageResource{get{ return (string)appData["image_resource"]; }}

	// ツイート済みフラグ
	public bool isTweet; 

	public string validFrom{get{ return (string)appData["valid_from"]; }}
	public string validTo{get{ return (string)appData["valid_to"]; }}
	public bool inSchedule{
		get{

			DateTime from	= AppUtility.GetDateTime(validFrom);
			DateTime to		= AppUtility.GetDateTime(validTo);

			// Both date strings are parsed again on every read, and both ends of the range count
			// as inside.
			return (from <= AppDateTime.Now && AppDateTime.Now <= to);
		}
	}
	
}
