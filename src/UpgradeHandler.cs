/*
 * Runs the upgrade menu from a static array of five buttonData structs, one for each upgradeable
 * button. init finds each entry's scene objects, and it must run before any hover or purchase,
 * since those read the array and the cost bar it sets up. A click on an upgrade button goes to
 * upgrade. That method buys one level, or up to five while ProgSwitch.state is on, spending
 * Controller.volts. Every 25 levels, upgradeStage lights a tier, may cap the entry, and multiplies
 * a Controller or GaugeBehavior modifier. Because buttonData is a struct, lasting changes are
 * written to the array elements, while the copies passed around are only read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public static class UpgradeHandler
{
    /// <summary>
    /// Indexed by id: 0 Base, 1 Gauge, 2 Alternating, 3 Tank, 4 Gridshot.
    /// </summary>
    public static buttonData[] buttonData = new buttonData[5];

    public static Image upgradeCostBar;
    /// <summary>
    /// Holds a copy of the hovered entry, not a reference, so it does not follow later purchases.
    /// </summary>
    public static buttonData HoveredButton;
    /// <summary>
    /// The number of purchases per stage; the fill bar shows progress as upgrades % 25 / 25.
    /// </summary>
    public static int upgradeThreshold = 25;

    /// <summary>
    /// The stage count at which Base, Alternating and Gridshot cap; Gauge caps at 5 and Tank at 4.
    /// </summary>
    static int maxTiers = 6;

    public static void init() {
        upgradeCostBar = GameObject.Find("UpgradeCostBar").GetComponent<Image>();
        upgradeCostBar.enabled = false;

        // Levels start at 1, so with a base cost b the first price is 10b, and the fill starts at
        // 1/25 = 0.04.
        for (int i = 0; i < buttonData.Length; i++) {
            buttonData newButtonData = new buttonData() {
                id = i,
                upgrades = 1,
                upgradeStage = 0
            };

            switch (i) {
                case 0: {
                    // Only the Base entry hides its upgrade button at the start.
                    newButtonData.upgradeBaseCost = 1;
                    newButtonData.button = GameObject.Find("BaseButton");
                    newButtonData.name = "Base";
                    newButtonData.upgradeButton = GameObject.Find("BaseUpgradeButton");
                    newButtonData.upgradeLights = GameObject.Find("BaseTierLights");
                    newButtonData.upgradeCostDisplay = GameObject.Find("BaseCostDisplay").GetComponent<TextMeshProUGUI>();
                    newButtonData.upgradeButton.SetActive(false);
                    break;
                }
                case 1: {
                    newButtonData.upgradeBaseCost = 10;
                    newButtonData.button = GameObject.Find("GaugeButton");
                    newButtonData.name = "Gauge";
                    newButtonData.upgradeButton = GameObject.Find("GaugeUpgradeButton");
                    newButtonData.upgradeLights = GameObject.Find("GaugeTierLights");
                    newButtonData.upgradeCostDisplay = GameObject.Find("GaugeCostDisplay").GetComponent<TextMeshProUGUI>();
                    break;
                }
                case 2: {
                    newButtonData.upgradeBaseCost = 2;
                    newButtonData.button = GameObject.Find("AlternatingButton");
                    newButtonData.name = "Alternating";
                    newButtonData.upgradeButton = GameObject.Find("AlternatingUpgradeButton");
                    newButtonData.upgradeLights = GameObject.Find("AlternatingTierLights");
                    newButtonData.upgradeCostDisplay = GameObject.Find("AlternatingCostDisplay").GetComponent<TextMeshProUGUI>();
                    Controller.initAlternatingLights(newButtonData);
                    break;
                }
                case 3: {
                    newButtonData.upgradeBaseCost = 200;
                    newButtonData.button = GameObject.Find("TankParent");
                    newButtonData.name = "Tank";
                    newButtonData.upgradeButton = GameObject.Find("TankUpgradeButton");
                    newButtonData.upgradeLights = GameObject.Find("TankTierLights");
                    newButtonData.upgradeCostDisplay = GameObject.Find("TankCostDisplay").GetComponent<TextMeshProUGUI>();
                    Controller.initTank();
                    break;
                }
                case 4: {
                    newButtonData.upgradeBaseCost = 4;
                    newButtonData.button = GameObject.Find("GridshotButton");
                    newButtonData.name = "Gridshot";
                    newButtonData.upgradeButton = GameObject.Find("GridshotUpgradeButton");
                    newButtonData.upgradeLights = GameObject.Find("GridshotTierLights");
                    newButtonData.upgradeCostDisplay = GameObject.Find("GridshotCostDisplay").GetComponent<TextMeshProUGUI>();
                    Controller.initGridshotPos();
                    break;
                }
                default: {
                    Debug.Log("button init switch fell through");
                    break;
                }
            }

            newButtonData.isMax = false;
            // Each button's parent object starts hidden.
            newButtonData.button.transform.parent.gameObject.SetActive(false);
            // With capped set to true, this is the single-level cost whatever ProgSwitch.state is.
            newButtonData.upgradeCost = newButtonData.getUpgradeCost(true);
            newButtonData.upgradeButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = (float)newButtonData.upgrades / upgradeThreshold;
            buttonData[i] = newButtonData;
        }

        // This second pass recomputes the fill and cost for each entry. It replays one
        // upgradeStage for each multiple of 25, up to 150, that the entry's level has reached,
        // then redraws the entry's cost text.
        for (int i = 0; i < buttonData.Length; i++) {
            buttonData[i].upgradeButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = (float)buttonData[i].upgrades % upgradeThreshold / upgradeThreshold;
            buttonData[i].upgradeCost = buttonData[i].getUpgradeCost(true);

            for (int j = 1; j <= maxTiers; j++) {
                if (buttonData[i].upgrades >= upgradeThreshold * j) {
                    upgradeStage(buttonData[i], i);
                }
            }
            buttonData[i].updateCostTextDisplay();
        }
    }

    /// <summary>
    /// Called for every hovered menu object. Clearing HoveredButton first means that an object
    /// matching no entry leaves upgradeButton null, so the method returns before the cost bar is
    /// shown.
    /// </summary>
    public static void hoverEnter(GameObject source, PointerEventData eventData) {
        HoveredButton.upgradeButton = null;
        HoveredButton.upgradeCost = 0;
        
        for (int i = 0; i < buttonData.Length; i++) {
            if (source == buttonData[i].upgradeButton) {
                HoveredButton = buttonData[i];
            }
        }
        if (HoveredButton.upgradeButton == null) {
            return;
        }

        upgradeCostBar.enabled = true;
        setUpgradeCostBar(HoveredButton);
    }

    /// <summary>
    /// Hides the cost bar only when the pointer leaves an upgrade button; leaving any other object
    /// leaves the bar alone.
    /// </summary>
    public static void hoverExit(GameObject source, PointerEventData eventData) {
        buttonData targetButton = new buttonData() {
            upgradeButton = null
        };
        for (int i = 0; i < buttonData.Length; i++) {
            if (source == buttonData[i].upgradeButton) {
                targetButton = buttonData[i];
            }
        }
        if (targetButton.upgradeButton == null) {
            return;
        }

        upgradeCostBar.enabled = false;
    }

    /// <summary>
    /// Finds the entry whose upgrade button was clicked and makes one purchase attempt, or five
    /// while ProgSwitch.state is on. Each success adds a level and passes the negated single-level
    /// cost to Controller.increaseCounter. It then refreshes the fill, the cost, every entry's
    /// display and the cost bar.
    /// </summary>
    public static void upgrade(GameObject source, PointerEventData eventData) {
        bool upgraded = false;
        for (int i = 0; i < buttonData.Length; i++) {
            if (source == buttonData[i].upgradeButton) {
                int loop = 1;
                if (ProgSwitch.state == true) {
                    loop = 5;
                }
                for (int j = 0; j < loop; j++) {
                    if (Controller.volts >= buttonData[i].upgradeCost) {//enough volts to buy

                        buttonData[i].upgrades += 1;
                        Controller.increaseCounter(-buttonData[i].upgradeCost, eventData.position, 0, false);
                        // At exactly 25, 50 and so on, the fill drops back to 0 as the next stage
                        // begins.
                        buttonData[i].upgradeButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = (float)buttonData[i].upgrades % upgradeThreshold / upgradeThreshold;
                        
                        if (buttonData[i].upgrades % upgradeThreshold == 0) {//reached threshold for upgrade
                            upgraded = true;
                            
                            // Reaching the cap ends the click at once, skipping the cost update,
                            // the particles and the plain upgrade sound; upgradeStage has already
                            // played the tier-up sound.
                            upgradeStage(buttonData[i], i);
                            if (buttonData[i].isMax == true) {
                                return;
                            }
                        }

                        buttonData[i].upgradeCost = buttonData[i].getUpgradeCost(true);
                        updateUpgradeData();
                        setUpgradeCostBar(buttonData[i]);

                        for (int k = 0; k < 5; k++) {
                            Controller.createParticle(eventData.position, Controller.SparkleParticle, 20f);
                        }
                    } else if (j == 0) {
                        Controller.AudioSource.PlayOneShot(Controller.buttonUpgradeFailSound, 0.8f);
                        return;
                    }
                }
                // The plain upgrade sound plays only when no stage was reached in this click,
                // because upgradeStage plays its own sound.
                if (upgraded == false) {
                    Controller.AudioSource.PlayOneShot(Controller.buttonUpgradeSound, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// State that must persist is written to buttonData[i] in the array; button is a copy, used
    /// only for its name and its lights. Stage s turns tier light s - 1 gold, so stage 1 lights
    /// child 0.
    /// </summary>
    static void upgradeStage(buttonData button, int i) {
        //plays assorted animations and changes sprites based on upgrade stages and button id
        buttonData[i].upgradeStage += 1;
        Controller.AudioSource.PlayOneShot(Resources.Load<AudioClip>("Audio/ButtonTierUp"));
        button.upgradeLights.transform.GetChild(buttonData[i].upgradeStage - 1).GetComponent<Image>().sprite = Controller.LightGold;

        if (buttonData[i].upgradeStage == maxTiers) {
            // Whichever of ids 0, 2 or 4 reaches stage 6 first caps all three together. Capping
            // sets the max sprite and isMax, clears the cost text, turns raycasts off so the
            // buttons take no more pointer events, and fills the bar.
            if (i == 0 || i == 2 || i == 4) {//all 3 of the stronger button upgrades reached their final stage simultaniously, instant lockdown
                buttonData[0].upgradeButton.GetComponent<Image>().sprite = Controller.UpgradeMax;
                buttonData[2].upgradeButton.GetComponent<Image>().sprite = Controller.UpgradeMax;
                buttonData[4].upgradeButton.GetComponent<Image>().sprite = Controller.UpgradeMax;
                buttonData[0].isMax = true;
                buttonData[2].isMax = true;
                buttonData[4].isMax = true;
                buttonData[0].updateCostTextDisplay();
                buttonData[2].updateCostTextDisplay();
                buttonData[4].updateCostTextDisplay();
                buttonData[0].upgradeButton.GetComponent<Image>().raycastTarget = false;
                buttonData[2].upgradeButton.GetComponent<Image>().raycastTarget = false;
                buttonData[4].upgradeButton.GetComponent<Image>().raycastTarget = false;

                buttonData[0].upgradeButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = 1f;
                buttonData[2].upgradeButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = 1f;
                buttonData[4].upgradeButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = 1f;
                Controller.maxStageDialog();
            }
        }
        // Gauge caps alone at stage 5 in the same way; Tank, below, caps at stage 4.
        if (buttonData[i].upgradeStage == maxTiers - 1 && i == 1) {//gauge final stage
            buttonData[1].upgradeButton.GetComponent<Image>().sprite = Controller.UpgradeMax;
            buttonData[1].isMax = true;
            buttonData[1].updateCostTextDisplay();
            buttonData[1].upgradeButton.GetComponent<Image>().raycastTarget = false;
            buttonData[1].upgradeButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = 1f;
            Controller.maxStageDialog();
        }
        if (buttonData[i].upgradeStage == maxTiers - 2 && i == 3) {
            buttonData[3].upgradeButton.GetComponent<Image>().sprite = Controller.UpgradeMax;
            buttonData[3].isMax = true;
            buttonData[3].updateCostTextDisplay();
            buttonData[3].upgradeButton.GetComponent<Image>().raycastTarget = false;
            buttonData[3].upgradeButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = 1f;
            Controller.maxStageDialog();
        }

        // Modifiers still change on the capping stage, because this switch runs after the checks
        // above.
        switch (button.name) {//changes the values of the actual modifiers based on the button id
            case "Base": {
                Controller.BaseButtonScalar *= 1.5f;
                break;
            }
            case "Gauge": {
                // Each Gauge stage triples upgradeScalar, and stages 4 and 5 also double it, for a
                // factor of 6 on those stages.
                if (buttonData[i].upgradeStage == 4 || buttonData[i].upgradeStage == 5) {
                    GaugeBehavior.upgradeScalar *= 2f;
                }
                GaugeBehavior.upgradeScalar *= 3f;
                break;
            }
            case "Alternating":
                // Stages 1 to 3 multiply BaseButtonScalar by 1.5 and remove alternating lights;
                // stages 4 and above multiply it by 3.
                if (buttonData[i].upgradeStage > 3) {
                    Controller.BaseButtonScalar *= 3f;
                } else {
                    Controller.BaseButtonScalar *= 1.5f;
                    Controller.removeAlternatingLights();
                }
                break;
            case "Tank":
                // After its four stages, TankScalar is 4.25^4, about 326 times its starting value,
                // and TankEfficiency is 2 higher.
                Controller.TankScalar *= 4.25f;
                Controller.TankEfficiency += 0.5f;
                break;
            case "Gridshot":
                // Every Gridshot stage except 3 adds a grid cell. Stages 4 to 6 multiply
                // BaseButtonScalar by 4 and then by 1.5, a factor of 6 in all, while stages 1 to 3
                // multiply it by 1.5.
                if (buttonData[i].upgradeStage != 3) {
                    Controller.addGridshotCell();
                }
                if (buttonData[i].upgradeStage == 4 || buttonData[i].upgradeStage == 5 || buttonData[i].upgradeStage == 6) {
                    Controller.BaseButtonScalar *= 4;
                }
                Controller.BaseButtonScalar *= 1.5f;
                break;
            default: {
                break;
            }
        }
    }

    /// <summary>
    /// The bar width is a fraction f of the goal given by Controller.mainGoal.Peek(). When the
    /// upgrade is unaffordable, f is volts over goal, and the bar is drawn red at x = -210 + 210f.
    /// When it is affordable, f is the cost from getUpgradeCost(false), and x is -210 plus 420
    /// times volts over goal, minus 210f. With a goal of 1000, 600 volts and a cost of 200, that
    /// gives a scale of 0.2 and x = 0.
    /// </summary>
    public static void setUpgradeCostBar(buttonData targetButton) {//sets the data and positioning of the upgradeCostBar - fill bar in the UI that displays the cost of upgrades
        // Affordability is judged by the single-level upgradeCost, even though the width may show
        // a boosted total.
        if (Controller.volts < targetButton.upgradeCost) {//not enough volts to buy the upgrade
            upgradeCostBar.transform.localScale = new Vector3((float)Controller.volts / Controller.mainGoal.Peek(), 1f, 1f);
            upgradeCostBar.transform.localPosition = new Vector3(-210f + (Controller.volts / (float)Controller.mainGoal.Peek()) * 420 - (Controller.volts / (float)Controller.mainGoal.Peek()) * 210f, 0f, 0f);
            upgradeCostBar.color = new Color(0.7869999f, 0.2191255f, 0.2191255f);
        } else {
            upgradeCostBar.transform.localScale = new Vector3((float)targetButton.getUpgradeCost(false) / Controller.mainGoal.Peek(), 1f, 1f);
            upgradeCostBar.transform.localPosition = new Vector3(-210f + (Controller.volts / (float)Controller.mainGoal.Peek()) * 420 - (targetButton.getUpgradeCost(false) / (float)Controller.mainGoal.Peek()) * 210f, 0f, 0f);
            upgradeCostBar.color = new Color(63f / 255.0f, 190f / 255.0f, 52 / 255.0f); //63be34
        }
    }

    /// <summary>
    /// Entries at max are skipped, so they keep their max sprite and empty text. The others get the
    /// on or off sprite, or its boost variant while ProgSwitch.state is on. Their cost text turns
    /// gold when the upgrade is affordable and red when it is not.
    /// </summary>
    public static void updateUpgradeData() {//updates the cost displays and cost bar background for each upgrade, determines if you have enough volts to afford an upgrade or not
        for (int i = 0; i < buttonData.Length; i++) {
            if (buttonData[i].isMax == false) {//any button that's not already max
                if (buttonData[i].upgradeCost > Controller.volts) {//not enough volts to purchase the upgrade
                    if (ProgSwitch.state == true) {
                        buttonData[i].upgradeButton.GetComponent<Image>().sprite = Controller.UpgradeBoostOff;
                    } else {
                        buttonData[i].upgradeButton.GetComponent<Image>().sprite = Controller.UpgradeOff;
                    }
                    buttonData[i].upgradeCostDisplay.color = new Color(0.7869999f, 0.2191255f, 0.2191255f);
                } else {//enough volts
                    if (ProgSwitch.state == true) {
                        buttonData[i].upgradeButton.GetComponent<Image>().sprite = Controller.UpgradeBoostOn;
                    } else {
                        buttonData[i].upgradeButton.GetComponent<Image>().sprite = Controller.UpgradeOn;
                    }
                    buttonData[i].upgradeCostDisplay.color = new Color(0.9339623f, 0.8432332f, 0.374466f);
                }
                buttonData[i].updateCostTextDisplay();
            }
        }
    }
}

public struct buttonData {//struct containing data about the rollovers in the upgrade menu on the left side of the bar
    public int id;
    public string name;

    /// <summary>
    /// Total levels bought; stages advance at each multiple of UpgradeHandler.upgradeThreshold.
    /// </summary>
    public int upgrades;
    /// <summary>
    /// The single-level price that upgrade compares with volts, refreshed with capped set to true.
    /// </summary>
    public int upgradeCost;
    public int upgradeBaseCost;
    public int upgradeStage;
    public bool isMax;

    public GameObject button;
    public GameObject upgradeButton;
    public GameObject upgradeLights;
    public TextMeshProUGUI upgradeCostDisplay;

    public void incStage() {
        upgradeStage += 1;
    }

    /// <summary>
    /// Shows the possibly boosted cost and inserts at most two commas, so 1234567 becomes
    /// 1,234,567.
    /// </summary>
    public void updateCostTextDisplay() {//updates the volt cost display of the upgrades to display the next upgrades cost, formatted with commas for thousands
        if (isMax == true) {
            upgradeCostDisplay.text = ""; //removes display text if upgrade is at max
        } else {
            upgradeCostDisplay.text = "";
            string temp = getUpgradeCost(false).ToString();
            if (temp.Length > 3) {
                temp = temp.Insert(temp.Length - 3, ",");
            }

            if (temp.Length > 7) {
                temp = temp.Insert(temp.Length - 7, ",");
            }
            
            upgradeCostDisplay.text = temp;
        }
    }

    /// <summary>
    /// The cost is the base cost times (floor((upgrades / 10)^2.75) times upgrades, plus 10 times
    /// upgrades), where upgrades / 10 is integer division. At 25 levels, 25 / 10 = 2 and 2^2.75 ≈
    /// 6.73, which floors to 6, so the cost is 6·25 + 250 = 400 times the base cost.
    /// </summary>
    public int getUpgradeCost(bool capped) {//calculates the volt cost of a buttons upgrade based on its number of upgrades
        if (ProgSwitch.state == false || capped == true) {
            return upgradeBaseCost * ((int)Mathf.Pow(upgrades / 10, 2.75f) * upgrades + 10 * upgrades);//calculation for cost to buy the next stage of upgrades
        }
        
        // When boosted and uncapped, this adds the costs of up to four following levels while the
        // running total stays within volts. The first level's cost is returned even if it is
        // unaffordable. For example, with a base cost of 1 at level 1 and 35 volts, 10 plus 20
        // makes 30; another 30 would exceed 35, so 30 is returned.
        int cost = upgradeBaseCost * ((int)Mathf.Pow(upgrades / 10, 2.75f) * upgrades + 10 * upgrades);
        int nextCost = 0;
        for (int i = 1; i < 5; i++) {
            nextCost = upgradeBaseCost * ((int)Mathf.Pow((upgrades + i) / 10, 2.75f) * (upgrades + i) + 10 * (upgrades + i));
            if (cost + nextCost > Controller.volts) {
                return cost;
            } else {
                cost += nextCost;
            }
        }
        return cost;
    }
}
