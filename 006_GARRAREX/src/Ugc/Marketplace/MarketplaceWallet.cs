/*
 * Keeps the locally stored marketplace coin balance in step with the server and exposes it as
 * Balance. UpdateBalance checks account linking, then fetches the wallet and writes the balance
 * and pending values into the user's currency store, which Balance reads back.
 * ShowInsufficientFunds and ResetBalance only touch that same stored currency, so each method
 * returns or changes the cached value and not a fresh server figure.
 */
using System;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.WebService;

namespace Ugc.Marketplace
{
    public class MarketplaceWallet
    {
        public int Balance => GARRAREX.Services.User.Currency.GetValue("craft_coins");
        
        private const int HttpErrorRange = 400;

        public async UniTask<int> UpdateBalance()
        {
            var accountLinked = await GARRAREX.Services.UgcMarketplaceController.AccountLinking.IsLinked();
            // An unlinked account skips the request and returns whatever balance is currently
            // stored.
            if (accountLinked == false)
            {
                return Balance;
            }
            
            var url = ZString.Concat(Globals.UgcMarketplaceEndpoint, "/wallet");

            var parameters = new System.Collections.Generic.Dictionary<string, object>();

            var request = new WebRequest(url, parameters, eWebRequestType.RawJSONContent | eWebRequestType.Microservice);

            WebServices.SubmitRequest(request, WebServices.eRequestChannel.Ugc);

            await request.UniTask;

            // Any status of 400 or above counts as a failure, so the stored values are left
            // untouched and the old balance is returned below.
            if (request.StatusCode >= HttpErrorRange)
            {
                LogService.LogError(ZString.Concat("Marketplace Wallet refresh failed: ", request.StatusCode));
            }
            else
            {
                var responseData = request.ResponseData;
                // The value must be a boxed int, and any other type counts as missing. The stored
                // balance is net of any deficit, so a balance of 500 with a deficit of 120 stores
                // 380.
                if (responseData.TryGetValue("balance", out var balanceObj) && balanceObj is int balanceCoins)
                {
                    var newBalance = balanceCoins;
                    if (responseData.TryGetValue("deficit", out var deficitObj) && deficitObj is int deficitCoins)
                    {
                        newBalance -= deficitCoins;
                    }

                    GARRAREX.Services.User.Currency.Update("craft_coins", newBalance);
                    
                    // Pending coins are written only when a balance was also present in the
                    // response.
                    if (responseData.TryGetValue("pending", out var pendingObj) && pendingObj is int pendingCoins)
                    {
                        GARRAREX.Services.User.Currency.Update("craft_coins_pending", pendingCoins);
                    }
                }
                else
                {
                    LogService.LogError("Marketplace Wallet refresh response payload does not contain 'balance'");
                }
            }
            
            
            return Balance;
        }
        
        public async UniTask<int> ShowInsufficientFunds(int fundsRequired)
        {

            var definition = Wallet.GetDefinition("craft_coins");
            
            var isDone = false;
            
            GARRAREX.Services.Main.OnDemandManager.ShowInsufficientPlacement(fundsRequired, definition,
                (_, _) =>
                {
                    isDone = true;
                });
            
            // Polls until the popup's callback sets the flag, so this task completes only after
            // that callback has run.
            await UniTask.WaitUntil(() => isDone);

            // Returns the stored balance as it is, because nothing here asks the server for a new
            // value.
            return Balance;
        }

        public void ResetBalance()
        {
            GARRAREX.Services.User.Currency.Update("craft_coins", 0);
        }
    }
}
