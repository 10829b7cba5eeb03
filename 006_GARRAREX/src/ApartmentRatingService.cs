using System;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

/// <summary>
/// Looks up the rating of apartments and sends the player's own rating of one.
/// </summary>
public class ApartmentRatingService
{
	private const string RatingKey = "rating";
	private const string CountKey = "count";

	/// <summary>
	/// Asks the server for an apartment's rating; the callback gets a future that succeeds with it,
	/// or fails when the request fails.
	/// </summary>
	public Future<ApartmentRatingData> LookUp(int areaInstanceId, Action<Future<ApartmentRatingData>> callback)
	{
		Future<ApartmentRatingData> result = Future<ApartmentRatingData>.Create(callback);
		IWebRequest request = WebServices.AreaRatingLookUp(areaInstanceId.ToString());
		request.OnFinished += lRequest =>
		{
			if (lRequest.ResponseStatus != eResponseStatus.Successful)
			{
				result.Reject(new Exception("Apartment rating look-up failed: " + lRequest.ResponseStatus));
				return;
			}
			result.Resolve(Read(lRequest));
		};
		return result;
	}

	/// <summary>
	/// Sends the player's rating of an apartment; onRated runs once the server has kept it.
	/// </summary>
	public void RateApartment(int areaInstanceId, int rating, Action onRated = null)
	{
		IWebRequest request = WebServices.RateArea(areaInstanceId.ToString(), rating);
		request.OnFinished += lRequest =>
		{
			if (lRequest.ResponseStatus != eResponseStatus.Successful)
			{
				LogService.LogWarning("Rating apartment " + areaInstanceId + " failed: " + lRequest.ResponseStatus);
				return;
			}
			onRated?.Invoke();
		};
	}

	private static ApartmentRatingData Read(IWebRequest request)
	{
		ApartmentRatingData data = new ApartmentRatingData();
		request.ResponseData.GetValidEntry(RatingKey, out double rating, 0d);
		request.ResponseData.GetValidEntry(CountKey, out data.Count, 0);
		data.Rating = (float)rating;
		return data;
	}
}
