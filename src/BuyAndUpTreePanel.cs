/*
 * Shows one tree's stats in a popup and lets the player buy or upgrade it with gold. InitData
 * stores the MainUiTreeItem and fills the view through RefreshPanel; PreOpen then attaches click
 * listeners and PreClose detaches them. A locked tree shows placeholder marks and the buy button,
 * an unlocked unbought tree shows the buy button, and any other unlocked state shows the upgrade
 * button. Buying and upgrading both charge through SelectTreeDataMgr.BuyAndUpTree and open
 * MallGoldPanel when the charge fails; at max level the upgrade button shows a tip instead.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class BuyAndUpTreePanel : CenterScaleOpenPanel {
    [SerializeField] TextMeshProUGUI treeNameText;
    [SerializeField] TextMeshProUGUI DamageText;
    [SerializeField] TextMeshProUGUI AtkInternaText;
    [SerializeField] TextMeshProUGUI RangeText;
    [SerializeField] TextMeshProUGUI DescriptionText;
    [SerializeField] Image FuritImage;
    [SerializeField] Transform cdTrans;
    [SerializeField] Transform takeFruitsTrans;
    [SerializeField] TextMeshProUGUI treeCdText;
    [SerializeField] TextMeshProUGUI treeTakeFruitsText;
    [SerializeField] Button closeBtn;
    [SerializeField] Button buyBtn;
    [SerializeField] Button UpBtn;
    [SerializeField] TextMeshProUGUI UpGoldText;
    [SerializeField] TextMeshProUGUI BuyGoldText;
    /// <summary>
    /// Set only by InitData, and read by RegisterEvents, UnRegisterEvents and RefreshPanel without
    /// a null check, so InitData must receive a MainUiTreeItem before the panel first opens.
    /// </summary>
    private MainUiTreeItem treeItem;
    protected override void PreOpen() {
        base.PreOpen();
        RegisterEvents();
    }

    protected override void PreClose() {
        base.PreClose();
        UnRegisterEvents();
    }
    public override void InitData(object objet) {
        // Input that is not a MainUiTreeItem is ignored, so the panel keeps the previous tree and
        // its current text.
        if(objet is MainUiTreeItem item) {
            treeItem = item;
            RefreshPanel();
        }
    }
    protected override void InitPanel() {
    }
    public void RegisterEvents() {
        UIEvent.AddListener(closeBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        // The level at the moment of the call decides which handlers are attached.
        // UnRegisterEvents repeats the same test at close, so the two stay paired even when an
        // upgrade reaches max while the panel is open, because RefreshPanel then swaps UpTree for
        // TipsMaxLevel itself.
        if(treeItem.m_data.MaxLevel == treeItem.m_data.TreeLevel) {
            // InitData's RefreshPanel has already wired the tip for a max-level tree; it is wired once.
            UIEvent.RemoveListener(UpBtn.gameObject, EventTriggerType.PointerClick, TipsMaxLevel);
            UIEvent.AddListener(UpBtn.gameObject, EventTriggerType.PointerClick, TipsMaxLevel);
        } else {
            UIEvent.AddListener(buyBtn.gameObject, EventTriggerType.PointerClick, BuyTree);
            UIEvent.AddListener(UpBtn.gameObject, EventTriggerType.PointerClick, UpTree);
        }
      
    }
    public void UnRegisterEvents() {
        UIEvent.RemoveListener(closeBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        if(treeItem.m_data.MaxLevel == treeItem.m_data.TreeLevel) {
            UIEvent.RemoveListener(UpBtn.gameObject, EventTriggerType.PointerClick, TipsMaxLevel);
        } else {
            UIEvent.RemoveListener(buyBtn.gameObject, EventTriggerType.PointerClick, BuyTree);
            UIEvent.RemoveListener(UpBtn.gameObject, EventTriggerType.PointerClick, UpTree);
        }
    }
    private void RefreshPanel() {
        // Any state above Locked counts as unlocked and shows real stats; the fruit sprite is
        // loaded from the atlas path in the tree data.
        if (treeItem.m_data.TreeState > (int)GlobalEnum.TreeState.Locked) {
            
            DamageText.text = "伤害:"+ treeItem.m_data.DamageInfo;
            AtkInternaText.text = "速度:"+treeItem.m_data.AtkInternaInfo;
            RangeText.text = "范围:"+treeItem.m_data.RangeInfo;
            DescriptionText.text = treeItem.m_data.treeInfo;
            treeNameText.text = treeItem.m_data.treeName;
            FuritImage.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(treeItem.m_data.FruitPath, AssetType.Atlas);

            // An unlocked but unbought tree offers only buying at TreeBuyGold; every other
            // unlocked state offers only upgrading at TreeUpGold.
            if (treeItem.m_data.TreeState == (int)GlobalEnum.TreeState.UnlockNoBuy) {
                UpBtn.gameObject.SetActive(false);
                buyBtn.gameObject.SetActive(true);
                BuyGoldText.text = treeItem.m_data.TreeBuyGold.ToString();
            } else {
                UpBtn.gameObject.SetActive(true);
                buyBtn.gameObject.SetActive(false);
                UpGoldText.text = treeItem.m_data.TreeUpGold.ToString();
            }
            cdTrans.gameObject.SetActive(true);
            takeFruitsTrans.gameObject.SetActive(true);
            treeCdText.text = treeItem.m_data.treeCd.ToString();
            treeTakeFruitsText.text = treeItem.m_data.treeTakeFruits.ToString();

            // At max level the upgrade price reads Max and the upgrade click is rebound to
            // TipsMaxLevel, so no further gold is charged; BuyTree is unbound as well.
            if (treeItem.m_data.MaxLevel == treeItem.m_data.TreeLevel) {
                treeNameText.text = treeItem.m_data.treeName;

                treeCdText.text = treeItem.m_data.treeCd.ToString();
                treeTakeFruitsText.text = treeItem.m_data.treeTakeFruits.ToString();
                UpGoldText.text = "Max";
                UIEvent.RemoveListener(UpBtn.gameObject, EventTriggerType.PointerClick, UpTree);
                UIEvent.AddListener(UpBtn.gameObject, EventTriggerType.PointerClick, TipsMaxLevel);
                UIEvent.RemoveListener(buyBtn.gameObject, EventTriggerType.PointerClick, BuyTree);
            }

        } else {

            cdTrans.gameObject.SetActive(true);
            takeFruitsTrans.gameObject.SetActive(true);
            UpBtn.gameObject.SetActive(false);
            buyBtn.gameObject.SetActive(true);

            treeNameText.text = "？？？";
            treeCdText.text = "？？？";
            treeTakeFruitsText.text = "？？？";

            DamageText.text = "伤害: ？？？";
            AtkInternaText.text = "速度: ？？？";
            RangeText.text = "范围: ？？？";
            DescriptionText.text = "？？？";

            // The locked branch shows the buy price on the buy button, which BuyTree charges.
            BuyGoldText.text = treeItem.m_data.TreeBuyGold.ToString();
            // The locked icon comes from the list item rather than from the resource manager.
            FuritImage.sprite = treeItem.loackIcon.sprite;
        }
        

    }
    private void OnQuitBtn(PointerEventData data) {
        // The guide step fires after the close finishes and, unlike the buy and upgrade handlers,
        // without checking m_NeedGuide.
        Close(() => { SingleDataMgr<GuideMgr>.Instance.GuideStep(5); });
       
    }
    private void BuyTree(PointerEventData data) {
        // The guide step advances before the charge, so it moves on even when the player lacks
        // gold.
        if (Singleton<BattleManager>.Instance.m_NeedGuide) {
            SingleDataMgr<GuideMgr>.Instance.GuideStep(18);
        }
        // BuyAndUpTree reports whether the price could be paid; on false the gold mall panel opens
        // with MallGoldNum and the tree is left unchanged.
        if (SingleDataMgr<SelectTreeDataMgr>.Instance.BuyAndUpTree(treeItem.m_data.TreeBuyGold)) {
            treeItem.m_data.SetTreeState(GlobalEnum.TreeState.HaveToBuy);
            // The list entry is refreshed as well as the panel, so both show the new state; after
            // RefreshPanel the upgrade button replaces the buy button.
            treeItem.RefreshItem();
            RefreshPanel();
        } else {
            MallGoldPanel mallgoldpanel = Singleton<UIManager>.Instance.GetPanel<MallGoldPanel>();
            mallgoldpanel.InitData(SingleDataMgr<SelectTreeDataMgr>.Instance.MallGoldNum);
            mallgoldpanel.Open(null);
        }

    }
    private void UpTree(PointerEventData data) {
        if (Singleton<BattleManager>.Instance.m_NeedGuide) {
            SingleDataMgr<GuideMgr>.Instance.GuideStep(4);
        }
        if (SingleDataMgr<SelectTreeDataMgr>.Instance.BuyAndUpTree(treeItem.m_data.TreeUpGold)) {
            // Leveling up before refreshing lets RefreshPanel detect a newly reached max level and
            // swap the upgrade listener for the tip. Unlike BuyTree, the list item is not
            // refreshed here.
            treeItem.m_data.LevelUp();
            RefreshPanel();
        } else {
            MallGoldPanel mallgoldpanel = Singleton<UIManager>.Instance.GetPanel<MallGoldPanel>();
            mallgoldpanel.InitData(SingleDataMgr<SelectTreeDataMgr>.Instance.MallGoldNum);
            mallgoldpanel.Open(null);
        }

    }

    private void TipsMaxLevel(PointerEventData data) {
        // Uses the same guide step as UpTree, so the guide advances whichever handler is bound to
        // the upgrade button.
        if (Singleton<BattleManager>.Instance.m_NeedGuide) {
            SingleDataMgr<GuideMgr>.Instance.GuideStep(4);
        }
        TipPanel tip = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
        tip.InitData("等级已经是最高等级");
        tip.Open(null);
    }
}
