/*
 * Migrates saved data for version 1.2.0 in two steps run in sequence. The first unlocks areas tied
 * to already completed quests. The second copies the total payment into the payment data, imports
 * waiting orders from a persisted JSON file and marks the starter package bought for paying
 * players. Each step syncs its data through DataManager and signals success only if nothing threw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.utils;
using FluxCore;
using FluxCore.DataGenerator;
using ManorCafe.Util;
using MoneyTowerLogger;
using PuzzleCafe.Util;
using UnityEngine;
using Zenject;

namespace ManorCafe.VersionPatch {
    public class VersionPatch_1_2_0 : VersionPatchBase {
        readonly Version _version;
        /// <summary>
        /// Maps a quest id to the area unlocked once that quest is completed. Two quests can share
        /// an area, e.g. "29" and "40" both map to 1, and the Contains check adds it only once.
        /// </summary>
        readonly Dictionary<string, int> _criticalQuests;

        [Inject] DataManager _dataManager;
        public VersionPatch_1_2_0() {
            _version = new Version("1.2.0");
            _criticalQuests = new Dictionary<string, int> {
                { "29", 1 }, { "40", 1 },
                { "41", 2 }, { "73", 2 },
                { "80", 3 }, { "155", 3 }
            };
        }

        public override Version PatchVersion => _version;

        public override IEnumerator UpdateRoutine(Action success) {
            bool isUnlockSuccess = false;
            bool isPaymentSuccess = false;

            // Both steps always run, so payment still runs when the unlock step failed. The
            // success callback is invoked only when both succeeded, and nothing is signalled
            // otherwise.
            yield return UnlockAreaRoutine(() => { isUnlockSuccess = true; });
            yield return PaymentRoutine(() => { isPaymentSuccess = true; });
            if (isUnlockSuccess && isPaymentSuccess) {
                success();
            }
        }

        /// <summary>
        /// The routine has no yield return, so all its work runs on the first iteration. The yield
        /// break leaves on an exception without calling success.
        /// </summary>
        IEnumerator UnlockAreaRoutine(Action success) {
            try {
                var questData = _dataManager.GetFluxData<FluxQuestsData>("Quests");
                var unlockData = _dataManager.GetFluxData<FluxUnlockData>("Unlock");

                foreach (var data in _criticalQuests) {
                    if (questData.CompletedQuests.ContainsKey(data.Key) && !unlockData.Area.Contains(data.Value)) {
                        unlockData.Area.Add(data.Value);
                    }
                }
                // Synced once after the loop, so an exception earlier skips both the sync and the
                // success log.
                _dataManager.SyncFluxData("Unlock", unlockData);

                LogManager.sendLogEvent("VersionUpdater.VersionPatch_1_2_0_UnlockArea success");
                
            } catch (Exception e) {
                LogManager.sendLogErrorEvent("VersionUpdater.VersionPatch_1_2_0_UnlockArea: " + e.Message);
                yield break;
            }

            success();
        }

        /// <summary>
        /// The int cast of an order's status stores each member's position (NotInitialized=0 to
        /// Success=4), so reordering these changes the saved values.
        /// </summary>
        private enum OrderStatus {
            NotInitialized,
            Started,
            Validating,
            Failed,
            Success,
        }

        IEnumerator PaymentRoutine(Action success) {
            try {
                var commonData = _dataManager.GetFluxData<FluxCommonData>("Common");
                var paymentData = _dataManager.GetFluxData<FluxPaymentData>("Payment");
                var waitingOrders = JsonSupport.LoadFromPersistent<Dictionary<int, OrderInfo>>("XML/waitingOrders");

                paymentData.TotalPayment = commonData.TotalPayment;
                
                foreach (var data in waitingOrders) {
                    var waitingData = new FluxPaymentWaitingOrderData(data.Value.orderId, (int)data.Value.status);
                    // The int order key is stored as its decimal string, e.g. 12 becomes "12".
                    paymentData.PaymentWaitingOrders.Add(data.Key.ToString(), waitingData);
                }
                if (paymentData.TotalPayment > 0) {
                    // Any positive total records the "starter" package as bought exactly once,
                    // replacing any earlier count.
                    paymentData.PackageBuyCounts["starter"] = 1;
                }
                _dataManager.SyncFluxData("Payment", paymentData);

                LogManager.sendLogEvent("VersionUpdater.VersionPatch_1_2_0_Payment success");

            } catch (Exception e) {
                LogManager.sendLogErrorEvent("VersionUpdater.VersionPatch_1_2_0_Payment: " + e.Message);
                yield break;
            }

            success();

        }

        /// <summary>
        /// One entry of the persisted waiting-orders dictionary, read back from JSON.
        /// </summary>
        struct OrderInfo {
            public OrderStatus status;
            public int orderId;
        }
    }
}
