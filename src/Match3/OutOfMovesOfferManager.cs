/*
 * Supplies coin-priced offers for a level that has run out of moves and carries out their
 * purchase. InitializeManager loads the offer collection asset and marks the manager ready only
 * after every pending asset read finishes, so GetOfferInfo must not run earlier. GetOfferInfo
 * narrows the offers by current level and test group, then picks one by its order. PurchaseOffer
 * checks the coin balance and, after a short delay, deducts the coins, grants moves and power-ups
 * through other managers, and resumes play.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using FluxCore;
using Zenject;

namespace Match3
{
    public class OutOfMovesOfferManager : BaseManager<OutOfMovesOfferManager>
    {
        #region Injects

        [Inject]
        private com.calnero.managers.inventoryManager.InventoryManager _inventoryManager;
        [Inject]
        private FluxManager _fluxManager;
        [Inject]
        private MockScoreManager _mockScoreManager;

        #endregion
        
        #region Fields

        /// <summary>
        /// Stays null until the collection read callback runs during initialization.
        /// </summary>
        private OutOfMovesOfferCollection offers;
        private const string collectionPath = "OutOfMovesOffers";

        #endregion
        
        #region Methods

        protected override IEnumerator InitializeManager()
        {
            // The callback may fire later; the WaitWhile below holds the coroutine until no asset
            // read is pending.
            ReadCollection<OutOfMovesOfferCollection>($"{collectionPath}", offerCollection =>
            {
                offers = offerCollection;
            });
            
            yield return new UnityEngine.WaitWhile(IsWaitingAnyAsset);
            
            SetManagerReady();
        }
        
        /// <summary>
        /// Keeps the offers whose minLevel is at or below the current level, then looks for the one
        /// whose order equals offerIndex.
        /// </summary>
        public OutOfMovesOfferInfo GetOfferInfo(int offerIndex)
        {
            var testGroup = _fluxManager.getTestGroup();
            var currentLevel = _mockScoreManager.GetLevel();
            var filteredOffers = offers.OutOfMovesOffers.FindAll(o => o.minLevel <= currentLevel);
            var abTestedOffers = new List<OutOfMovesOfferInfo>();
            foreach (var outOfMovesOffer in filteredOffers)
            {
                if (testGroup == "A" && outOfMovesOffer.testGroupA)
                {
                    abTestedOffers.Add(outOfMovesOffer);
                }
                else if (testGroup == "B" && outOfMovesOffer.testGroupB)
                {
                    abTestedOffers.Add(outOfMovesOffer);
                }
                else if (testGroup == "C" && outOfMovesOffer.testGroupC)
                {
                    abTestedOffers.Add(outOfMovesOffer);
                }
                else
                {
                    abTestedOffers.Add(outOfMovesOffer);
                }
            }

            // go order by order if no corresponding order found
            var offerInfo = abTestedOffers.Find(o => o.order == offerIndex);
            // When no offer has that order, the one with the highest order is used. Example:
            // orders 1, 2 and 3 with offerIndex 5 give order 3. Last throws
            // InvalidOperationException when no offer passed the level filter.
            if (offerInfo == null)
            {
                abTestedOffers.Sort((o1, o2) => o1.order.CompareTo(o2.order));
                offerInfo = abTestedOffers.Last();
            }
            
            return offerInfo;
        }

        /// <summary>
        /// Only the balance check runs now, and the coins are deducted after the delay; true means
        /// the purchase was started.
        /// </summary>
        public bool PurchaseOffer(OutOfMovesOfferInfo offerInfo)
        {
            var currentCoin = _inventoryManager.GetValue(ExchangeType.Currency, ScoreType.User_Currency);
            if (currentCoin >= offerInfo.coinPrice)
            {
                StartCoroutine(WaitAndCompletePurchase(offerInfo));
                return true;
            }

            return false;
        }
        
        private IEnumerator WaitAndCompletePurchase(OutOfMovesOfferInfo offerInfo)
        {
            yield return new UnityEngine.WaitForSeconds(0.6f);
            // Extras are generated here, before RecordExtraMoveBuy runs below, so the logged
            // extra-move count excludes this purchase.
            _inventoryManager.Process(new ExchangeData(ExchangeType.Currency, 1, -offerInfo.coinPrice), 100009,
                offerInfo.id, MetricsManager.Instance.GenerateLogExtras());
            
            // Power-ups are queued as planes, then bombs, then rainbows, then fireworks. Example:
            // planeAmount 1 and bombAmount 2 give Plane, Bomb, Bomb.
            var powerUps = new List<DropType>();
            for (var i = 0; i < offerInfo.planeAmount; i++)
            {
                powerUps.Add(DropType.Plane);
            }

            for (var i = 0; i < offerInfo.bombAmount; i++)
            {
                powerUps.Add(DropType.Bomb);
            }

            for (var i = 0; i < offerInfo.rainbowAmount; i++)
            {
                powerUps.Add(DropType.Rainbow);
            }

            for (var i = 0; i < offerInfo.fireworkAmount; i++)
            {
                // Random.Range with int bounds excludes the upper bound, so each firework is
                // horizontal or vertical with even odds.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    powerUps.Add(DropType.FireworkHorizontal);
                }
                else
                {
                    powerUps.Add(DropType.FireworkVertical);
                }
            }

            // Moves are added and the purchase counted before the power-ups are created and the
            // level resumes; the hint is then reset and any selection cancelled.
            LimitManager.Instance.AddMove(offerInfo.moveAmount);
            MetricsManager.Instance.RecordExtraMoveBuy();
            LimitManager.Instance.moveLimitView.Shake();
            BoosterManager.Instance.CreatePowerUps(powerUps.ToArray());
            StateManager.Instance.ContinueLevel();
            HintManager.Instance.Reset();
            PlayerControlManager.Instance.CancelSelection();
        }
                
        /// <summary>
        /// No subscribers are kept: both delegate overrides do nothing.
        /// </summary>
        public override void AddDelegate(ISubscriber subscriber)
        {
            
        }

        public override void RemoveDelegate(ISubscriber subscriber)
        {
            
        }

        #endregion
    }
}
