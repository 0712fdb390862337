/*
 * Sets up Unity IAP with one no-ads product, two dinosaur products and three choco packs, and acts
 * as the store's listener. Purchases and restores need the controller and extensions that
 * OnInitialized stores; until then they only log. ProcessPurchase grants what was bought through
 * the ad, user and UI managers.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using PelbeLor.Library.Unity;

namespace PelbeLor {
	public class PurchaseManager : TMonoSingleton<PurchaseManager>, IStoreListener {
		const string m_kNoAds = "ds_noads";
		const string m_kDino1 = "ds_dino1";
		const string m_kDino2 = "ds_dino2";

		// The choco packs and the choco each one adds.
		static readonly Dictionary<string, int> m_kChocoPacks = new Dictionary<string, int> {
			{ "ds_choco1", 3000 },
			{ "ds_choco2", 10000 },
			{ "ds_choco3", 30000 },
		};

		IStoreController m_storeController;
		IExtensionProvider m_extensions;

		// Null until the store has initialized.
		public IStoreController StoreController {
			get { return m_storeController; }
		}

		public override void Initialize () {
			ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
			builder.AddProduct (m_kNoAds, ProductType.NonConsumable);
			builder.AddProduct (m_kDino1, ProductType.NonConsumable);
			builder.AddProduct (m_kDino2, ProductType.NonConsumable);
			// The choco packs are consumable, so they can be bought again; the other three
			// products are non-consumable.
			foreach (string id in m_kChocoPacks.Keys)
				builder.AddProduct (id, ProductType.Consumable);
			UnityPurchasing.Initialize (this, builder);
		}

		public void OnPurchaseClicked (string id) {
			if (m_storeController == null) {
				Debug.Log ("Purchase " + id + " failed: the store is not ready");
				return;
			}
			m_storeController.InitiatePurchase (id);
		}

		// The store delivers again, through ProcessPurchase, what was bought once.
		public void RestorePurchase () {
			if (m_extensions == null) {
				Debug.Log ("Restore failed: the store is not ready");
				return;
			}
			m_extensions.GetExtension<IGooglePlayStoreExtensions> ().RestoreTransactions (delegate (bool success) {
				Debug.Log (success ? "Restore finished" : "Restore failed");
			});
		}

		public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
			m_storeController = controller;
			m_extensions = extensions;
		}

		/// <summary>
		/// Each call grants once: ds_choco2 adds 10000 choco, ds_dino1 adds dinosaur 6 (kDino6) and
		/// ds_dino2 adds dinosaur 7. Complete is returned for every id, known or not, which tells
		/// Unity IAP the purchase is finished and needs no later confirmation.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
			string id = args.purchasedProduct.definition.id;
			int choco;
			if (id == m_kNoAds) {
				SPASAdManager.Instance.IsNoAds = true;
				SPASAdManager.Instance.HideAdMobMiddleBanner ();
				UIManager.Instance.ActiveNoAds ();
			} else if (m_kChocoPacks.TryGetValue (id, out choco)) {
				UserManager.Instance.ChangeChoco (choco);
			} else if (id == m_kDino1 || id == m_kDino2) {
				UserManager.Instance.AddDino ((int)(id == m_kDino1 ? Const.DINOSAUR.kDino6 : Const.DINOSAUR.kDino7));
				UIManager.Instance.UpdateDinoUI ();
			} else {
				Debug.Log ("Purchase of an unknown product: " + id);
			}
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed (Product product, PurchaseFailureReason reason) {
			// product may be null, so its id is read only when present.
			Debug.Log ("Purchase " + (product != null ? product.definition.id : string.Empty) + " failed: " + reason);
		}
	}
}
