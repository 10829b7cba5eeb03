/*
 * After a Travel config is deserialized, fills in missing groups and builds the typed lists that
 * other code reads. Each entry in Games.Data becomes a scene, deep-link or coming-soon record,
 * chosen by its "Type", and that list is sorted by Priority. Each entry in
 * OpenApartments.Featured.Data becomes a SceneTravelApartmentData if it deserializes, and that
 * list is sorted the same way. Both groups are switched off when their minimum_client_version is
 * above the fixed constant 2023000198. Any other instance type is only logged.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    using System.Collections.Generic;

    public class TravelProcessor : ConfigurationItemBase
    {
        public override void PostDeserialize(object instance)
        {
            var data = instance as Travel;
            if (data != null)
            {
                Travel travel = data;

                if(travel.Games == null)
                {
                    travel.Games = new Travel.TravelGroupData_();
                }

                if(travel.Front == null)
                {
                    travel.Front = new Dictionary<string, string>();
                }

                #region TravelGames
                // Games stays enabled only if it was enabled and its minimum_client_version is at
                // most 2023000198. Unlike the featured apartments below, empty Data does not
                // disable it.
                data.Games.Enabled = data.Games.Enabled && !(2023000198 < data.Games.minimum_client_version);
    
                Travel.TravelGroupData_ allGames = data.Games;
                if(allGames.Data == null)
                {
                    // An empty array lets the loop below run without a null check.
                    allGames.Data = System.Array.Empty<Dictionary<string, object>>();
                }

                // 8 is only the starting capacity; the list grows as needed.
                data.TravelGameInfo = new List<TravelGameData>(8);

                foreach (var gameData in data.Games.Data)
                {
                    TravelGameData travelGameData = null;
                    // Entries with a missing or unknown "Type" produce no record and are dropped.
                    switch (gameData.GetTypedValue("Type", string.Empty))
                    {
                        case "Scene":
                            travelGameData = new SceneTravelGameData();
                            break;
                        case "Deeplink":
                            travelGameData = new DeepLinkTravelGameData();
                            break;
                        case "ComingSoon":
                            travelGameData = new ComingSoonTravelGameData();
                            break;
                    }
                    if (travelGameData != null)
                    {
                        travelGameData.Deserialise(gameData);
                        data.TravelGameInfo.Add(travelGameData);
                    }
                }
                // Sorts by ascending Priority, so lower values come first. List.Sort is not
                // stable, so entries with equal Priority may come out in any order.
                data.TravelGameInfo.Sort((TravelGameData x, TravelGameData y) => { return x.Priority.CompareTo(y.Priority); });
                #endregion

                #region OpenApartments
                travel = data;
                if(travel.OpenApartments == null)
                {
                    travel.OpenApartments = new Travel.OpenApartments_();
                }

                Travel.OpenApartments_ openApartments = data.OpenApartments;
                if(openApartments.Featured == null)
                {
                    openApartments.Featured = new Travel.TravelGroupData_();
                }

                travel = data;
                allGames = travel.OpenApartments.Featured;
                if (allGames.Data == null)
                {
                    allGames.Data = System.Array.Empty<Dictionary<string, object>>();
                }

                // Featured apartments need all three: the enabled flag, a minimum_client_version
                // of at most 2023000198, and at least one data entry.
                data.OpenApartments.Featured.Enabled = data.OpenApartments.Featured.Enabled && 2023000198 >= data.OpenApartments.Featured.minimum_client_version && data.OpenApartments.Featured.Data.Length != 0;

                data.OpenApartments.FeaturedApartmentsInfo = new List<SceneTravelApartmentData>(8);

                
                foreach (var apartmentData in data.OpenApartments.Featured.Data)
                {
                    var sceneTravelAPartmentData = new SceneTravelApartmentData();
                    // Deserialise reports success, and entries it rejects are left out of the
                    // list.
                    if (sceneTravelAPartmentData.Deserialise(apartmentData))
                    {
                        data.OpenApartments.FeaturedApartmentsInfo.Add(sceneTravelAPartmentData);
                    }
                }
                #endregion

                data.OpenApartments.FeaturedApartmentsInfo.Sort((SceneTravelApartmentData x, SceneTravelApartmentData y) => { return x.Priority.CompareTo(y.Priority); });
            }
            else
                LogService.LogError("Travel: PostDeserialize instance is not of type 'Travel'");
        }
    }
}
