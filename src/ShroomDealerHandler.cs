/*
 * Drives a shop screen with four windows chosen by index: a start window, a shroom purchase window
 * whose slider picks one of eleven dollar packs, a gold exchange window whose slider picks a trade
 * sized by the GetExperience balance, and an invite window. UpdatePram rebuilds the pack tables
 * from PriceRegistry, and InitializeGoldArray rebuilds arrayRateGold. The Update...Content methods
 * read those tables at the slider's currentStep, so the tables must exist before a label is drawn.
 * Purchases leave through ExternalCall, in-app calls or server packets, and their callbacks
 * refresh the tables and labels. An animated dealer sprite plays a randomized scenario and reacts
 * to clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using Object = UnityEngine.Object;
    public class ShroomDealerHandler : BaseScreenHandler 
    {
        /// <summary>
        /// Indexed by OnScreenChange: 0 start, 1 shroom purchase, 2 gold exchange, 3 invite. Awake
        /// may put BuyShroomsWeb into slot 1.
        /// </summary>
        public Transform[] Windows;
        public Transform BuyShroomsWeb;

        public UISlider shroomsSlider;
        public UILabel shroomsCostLabel;
        public UISlider goldSlider;
        public UILabel goldCostLabel;
        public Transform bonusBaloon;

        public Transform ButtonGoogle;
        public UILabel customBalance;

        /// <summary>
        /// Pack tables keyed by shroomsSlider step 0..10 and filled by UpdatePram: arrayCost holds
        /// the shrooms granted, arrayArms the dollar amount, and arrayBonus the bonus shrooms (0
        /// when no range matches).
        /// </summary>
        private Dictionary<int,int> arrayCost;
        private Dictionary<int,int> arrayArms;
        private Dictionary<int,int> arrayBonus;
        /// <summary>
        /// Holds the first-payment bonus per step. It is only created when first-pay pricing is
        /// present, so it is read only while isFirstPayBonus is true.
        /// </summary>
        private Dictionary<int,int> arrayBonusFirsPay;
        /// <summary>
        /// Gold exchange steps stored as 'shrooms:gold' strings and built by InitializeGoldArray.
        /// </summary>
        private Dictionary<int,string> arrayRateGold;
        private bool isFirstPayBonus=false;
        /// <summary>
        /// Holds the shroom amount of the selected gold step, which is the first part of the entry.
        /// It is checked against GetExperience and sent in AddGoldPacket.
        /// </summary>
        private int gold;
        private CharacterInfo character;

        private SpriteAnimationClip ShroomGuyClip;
        private GUIJalrizo.AnimationsGUI ShroomGuySprite;
        
        public UIAnimationCollider AnimationsGUI_collider;
        private bool isWebLib=false;
        private int currentWindow=0;
        /// <summary>
        /// Multiplier from dollars to the price shown and charged on the mgates and ok channels. It
        /// stays 1 unless UpdatePram loads a channel rate.
        /// </summary>
        private int rateDollarToArm;

        /// <summary>
        /// Balance from the last MgatesBalancePacket reply, shown by UpdateArmsBalance.
        /// </summary>
        private int arms;

        public Transform[] InviteWindows;
        public UILabel labelCodeWeb;
        public UILabel labelCodeMobile;

        public ShroomDealerHandler ()
        {
            rateDollarToArm=1;
        }

        void Awake()
        {
            // In the web layout the mobile purchase window is hidden and BuyShroomsWeb takes its
            // place in Windows[1]. shroomsSlider and shroomsCostLabel are then rebound to its
            // children (the label named LabelCost) before Start configures them.
            if(isWebLib)
            {
                Transform  scatasface=Windows[1];
                scatasface.gameObject.SetActiveRecursively(false);
                
                Windows[1]= BuyShroomsWeb;
                
                shroomsSlider=BuyShroomsWeb.GetComponentInChildren<UISlider>();
                foreach (UILabel ul in BuyShroomsWeb.GetComponentsInChildren<UILabel>())
                {
                    if(ul.name=="LabelCost")
                    {
                        shroomsCostLabel=ul;
                        break;
                    }
                }

                // Experience changes go to OnBeforeBuyItem, which rereads balances and prices and
                // rebuilds both sliders.
                World.GetCharacter().AddExperienceChanged(new ProgressCallback(OnBeforeBuyItem));
            }
            else
            {
                // Outside the web layout the web purchase window stays hidden.
                Transform scatasface=BuyShroomsWeb;
                scatasface.gameObject.SetActiveRecursively(false);
                
            }
        }
        // Use this for initialization
        protected override void Start () 
        {
            base.Start();

            character=World.Instance.Character;

            // The sliders and tables are built before the first window is shown.
            InitializeShroomsGoldSliders();
            
            OnScreenChange(0);

            InitSpringGuyAnimation();
            
            AnimationsGUI_collider.AnimationTarget=ShroomGuySprite;
            UpdateArmsAccount();
            
            // The listener is added before ShopDataLoad so that the load's completion reaches
            // OnShopLoad.
            World.GetCharacter().GetInventory().AddShopLoadListener(new System.EventHandler(OnShopLoad));
            World.GetCharacter().GetInventory().ShopDataLoad();
        }

        void InitializeShroomsGoldSliders()
        {
            // Eleven shroom steps match the eleven dollar packs in UpdatePram. The gold step count
            // is later reset by InitializeGoldArray to fit the balance.
            shroomsSlider.NumberOfSteps=11;
            goldSlider.NumberOfSteps=10;
            
            UpdatePram();

            InitializeGoldArray();
            
            goldSlider.currentStep=0;
            // Step 4 selects the fifth pack, 10 dollars.
            shroomsSlider.currentStep=4;
            
           
            UpdateShroomsCostContent();
            UpdateGoldCostContent();
        }

        void OnShopLoad(object sender, System.EventArgs e)
        {
            UpdatePram();
            // The shroom label is only redrawn while its window is open; otherwise the new tables
            // are used on the next update.
            if(currentWindow==1){UpdateShroomsCostContent();}
        }

        void UpdatePram()
        {
            // Builds one entry per dollar pack. Pack index i maps to a dollar amount, dollars
            // times the one-dollar rate give shrooms, and the shroom count is matched against
            // range keys to find the bonus. Example with a rate of 10: the 5 dollar pack (i=2)
            // gives 50 shrooms, and a key '20..99' with value 5 yields a bonus of 5.
            Dictionary<string, int> costBonusUsd=((Money2BonusPacksPrice)PriceRegistry.GetPrice(ConfigKey.money2_bonus_packs)).cost;
            List<int> docsInStore=new List<int>{1,3,5,10,15,35,50,100,200,350,500};
            int oneDollarToShrooms=((RateForOneDollar)PriceRegistry.GetPrice(ConfigKey.rate_for_one_dollar)).rate;
            // Channel rates replace rateDollarToArm; on other channels it keeps its previous
            // value.
            if(StartupScreen.Connection.Data==ShareChannel.mgates)
            {
                rateDollarToArm=((DealerDollarToArm)PriceRegistry.GetPrice(ConfigKey.dealer_dollar_to_arm)).rate;
            }
            if(StartupScreen.Connection.Data==ShareChannel.ok)
            {
                rateDollarToArm=((DealerDollarToOk)PriceRegistry.GetPrice(ConfigKey.dealer_dollar_to_ok)).rate;
            }

            // The tables are recreated on every call, so Add never meets a key that already
            // exists.
            arrayCost=new Dictionary<int, int>();
            arrayArms=new Dictionary<int, int>();
            arrayBonus=new Dictionary<int, int>();
            
            var pricefirstPay=(Money2BonusPacksFirstPayPrice)PriceRegistry.GetPrice(ConfigKey.money2_bonus_packs_first_pay);
            
            Dictionary<string, int> costBonusUsdFirstPay =null;
            
            // The first-pay flag is recomputed here on every rebuild; RemoveBonusBaloon also clears it.
            isFirstPayBonus=false;
            // First-pay tables are used only when the registry returns that price with a non-null
            // cost map.
            if(pricefirstPay!=null)
            {
                costBonusUsdFirstPay=pricefirstPay.cost;
                if(costBonusUsdFirstPay!=null)
                {
                   isFirstPayBonus=true;
                   arrayBonusFirsPay=new Dictionary<int, int>();
                }
            }
            
            int i=0;
            foreach (int item in docsInStore)
            {
                arrayArms.Add(i,item);
                
                int shrooms2Add=item*oneDollarToShrooms;
                arrayCost.Add(i,shrooms2Add);
                int bonusCost=0;
                foreach(KeyValuePair<string, int> data in costBonusUsd)
                {
                    // Keys look like 'min..max'. Collapsing '..' to '.' and splitting gives both
                    // bounds, inclusive; for example '20..99' gives 20 and 99. The first matching
                    // range wins, and without a match the bonus stays 0.
                    var ar=data.Key.Replace("..",".").Split('.');
                    int min=int.Parse(ar[0]);
                    int max=int.Parse(ar[1]);
                    if(shrooms2Add>=min&&shrooms2Add<=max)
                    {
                        bonusCost=data.Value;
                        break;
                    }
                }
                
                if(isFirstPayBonus)
                {
                    int bonusFirstPayCost=0;
                    // Same range lookup, against the first-pay cost map.
                    foreach(KeyValuePair<string, int> data in costBonusUsdFirstPay)
                    {
                        var ar=data.Key.Replace("..",".").Split('.');
                        int min=int.Parse(ar[0]);
                        int max=int.Parse(ar[1]);
                        if(shrooms2Add>=min&&shrooms2Add<=max)
                        {
                            bonusFirstPayCost=data.Value;
                            break;
                        }
                    }

                    arrayBonusFirsPay.Add(i,bonusFirstPayCost);
                }
                
                arrayBonus.Add(i,bonusCost);
                
                i++;
            }
            
            ShowFirstBonusTime(isFirstPayBonus);
        }

        void ShowFirstBonusTime(bool show)
        {
            // Shows or hides the balloon. Its text is only filled in when shown, so
            // arrayBonusFirsPay is not read while the balloon is hidden.
            bonusBaloon.gameObject.SetActiveRecursively(show);
            var lb=bonusBaloon.GetComponentInChildren<UILabel>();
            if(lb!=null && show)
            {
                var value="0";
                // Steps missing from the table show 0.
                if(arrayBonusFirsPay.ContainsKey(shroomsSlider.currentStep))
                {
                    value=arrayBonusFirsPay[shroomsSlider.currentStep].ToString();
                }
                // Locale text 1253 gets the value substituted, and the substrings 'c:#' and 'ff]'
                // are rewritten before display.
                lb.text=Locale.GetText(1253).Replace("&value",value).Replace("c:#","").Replace("ff]","]");
            }
        }

        /// <summary>
        /// Builds the gold steps from the GetExperience balance. Each entry pairs a shroom amount n
        /// with round(n^1.5/0.188) gold; for example n=4 gives 8/0.188≈42.55, so the entry is
        /// '4:43'.
        /// </summary>
        void InitializeGoldArray()
        {
            // On a rebuild the slider returns to step 0, so currentStep stays inside a table that
            // may now be shorter.
            if(arrayRateGold!=null){goldSlider.SetCurrentStep(0);}
            arrayRateGold=new Dictionary<int, string>();
            
            int a=character.GetExperience();
            
            // With no balance, ten fixed steps for amounts 1..10 are offered.
            if(character.GetExperience()<=0)
            {
                for(int i=0;i<10;i++)
                {
                    arrayRateGold.Add(i, (i+1).ToString()+":"+(Mathf.RoundToInt(Mathf.Pow(i+1,1.5f)/0.188f)).ToString());
                }
                goldSlider.NumberOfSteps=10;
            }
            else
            {
                int step=0;
                int stepValue=1;
                bool isOut=false;
                // Otherwise amounts grow 1,2,3,4,5,10,20,...,50,100,... until they reach the
                // balance. An amount above the balance is replaced by the balance itself and ends
                // the table; an equal amount ends it unchanged. Example with balance 7: steps 0..4
                // hold 1..5, step 5 would be 10 and becomes '7:..', so NumberOfSteps is 6.
                while(!isOut)
                {
                    for(int i=1;i<6;i++)
                    {
                        arrayRateGold.Add(step,((i*stepValue)).ToString()+":"+(Mathf.RoundToInt(Mathf.Pow(i*stepValue,1.5f)/0.188f)).ToString());
                        if((i*stepValue)>a)
                        {
                            isOut=true;
                            arrayRateGold[step]=a.ToString()+":"+(Mathf.RoundToInt(Mathf.Pow(a,1.5f)/0.188f)).ToString();
                            goldSlider.NumberOfSteps=step+1;
                            return;
                        }
                        if((i*stepValue)==a)
                        {
                            goldSlider.NumberOfSteps=step+1;
                            return;
                        }
                        step++;
                    }
                    stepValue=stepValue*10;
                }
            }
        }

        void UpdateShroomsCostContent()
        {
            var arms=arrayArms[shroomsSlider.currentStep].ToString();
            var cost=arrayCost[shroomsSlider.currentStep].ToString();
            if(!isWebLib)
            {
                // Steps above 8 (the 350 and 500 dollar packs) grey the Google button and turn its
                // collider into a trigger.
                ButtonGoogle.GetComponentInChildren<UISprite>().color=shroomsSlider.currentStep>8?Color.gray:Color.white;
                ButtonGoogle.collider.isTrigger=shroomsSlider.currentStep>8;
            }
            
            int bonusValue=arrayBonus[shroomsSlider.currentStep];
            if(bonusValue!=0)
            {
                // A bonus is shown as, for example, '50(+5)'.
                cost=cost+"(+"+(bonusValue).ToString()+")";
            }
            string res=Locale.GetText(740).Replace("&val_usd",arms).Replace("&val_shroo",cost);
            // On mgates and ok the dollar amount is scaled by rateDollarToArm and a
            // channel-specific text is used; for example 10 dollars at rate 3 shows 30.
            if(StartupScreen.Connection.Data==ShareChannel.mgates)
            {
                var usd=arrayArms[shroomsSlider.currentStep]*rateDollarToArm;
                
                res=Locale.GetText(1756).Replace("&val_usd",usd.ToString()).Replace("&val_shroo",cost);
            }
            if(StartupScreen.Connection.Data==ShareChannel.ok)
            {
                var usd=arrayArms[shroomsSlider.currentStep]*rateDollarToArm;
                
                res=Locale.GetText(1826).Replace("&val_usd",usd.ToString()).Replace("&val_shroo",cost);
            }                    
            shroomsCostLabel.text=res;
            ShowFirstBonusTime(isFirstPayBonus);
        }

        void UpdateGoldCostContent()
        {
            string txt=String.Empty;
            // A table with a single entry is read at index 0, whatever the slider step.
            if(arrayRateGold.Count==1)
            {
                txt=arrayRateGold[0];
            }   
            else
            {
                txt=arrayRateGold[goldSlider.currentStep];
            }
            
            // The 'shrooms:gold' entry splits into the amount to spend, kept in gold, and the gold
            // received.
            string[] arr=txt.Split(':');
            
            gold=int.Parse(arr[0]);
            goldCostLabel.text=Locale.GetText(793).Replace("&val_shroo",arr[0].ToString()).Replace("&val_gold",arr[1].ToString()).Replace("c:#","").Replace("ff]","]");;
        }
       
        void OnScreenChange(int id)
        {
            currentWindow=id;
            NGUITools.SetActiveTransform(Windows, id);
            // The invite window also writes the invite code into both code labels.
            if(id==3){
                OnInviteWindow();
                labelCodeWeb.text=Locale.GetText(1898) + "[fea388] "+World.GetCharacter().InviteCode+"[-]";
                labelCodeMobile.text=Locale.GetText(1898) + "[fea388] "+World.GetCharacter().InviteCode+"[-]";
            }
            // The first-pay balloon belongs to the shroom window only.
            ShowFirstBonusTime(id==1?isFirstPayBonus:false);
            // Sliced sprites in the newly shown window get their UVs updated.
            UpdateSlicedSpriteUvs(Windows[id]);
        }
        
        void OnInviteWindow()
        {
            NGUITools.SetActiveTransform(InviteWindows,2);
        }
        
        void UpdateSlicedSpriteUvs(Transform trans)
        {
            var sprites=trans.GetComponentsInChildren<UISlicedSprite>();
            for(int i=0;i<sprites.Length;i++){
                sprites[i].UpdateUVs(true);
            }
        }
        
        
        void OnBackClick()
        {
            OnScreenChange(0);     
        }

        void OnBuyShroomsClick()
        {
            // In the stage environment the purchase window is not opened and the click is only
            // logged.
            if(GameConfig2.Game_Environment=="stage")
            {
                if(World.UseDebugLog)
                {
                    Debug.Log("click");
                }
                return;
            }
            OnScreenChange(1);
            
            ShowFirstBonusTime(isFirstPayBonus);
        }

        void OnBuyGoldClick()
        {
            OnScreenChange(2);     
        }
        void OnEarnShroomsClick()
        {
            OnScreenChange(3);     
        }
        void OnEditHeroClick()
        {
            World.GoToScreenWithData(EScreenID.hero_edit,new ScreenState());
        }
        void OnGoogleClick()
        {
            // Passes the dollar amount of the selected pack.
            World.InAppBuyShrooms(arrayArms[shroomsSlider.currentStep]);
        }
        void OnOtherClick()
        {
            RequestInvite(null, null);
        }
        void OnBuyClick()
        {
            // Each channel's page gets different arguments: ok gets the scaled price, shrooms and
            // bonus; web gets shrooms and bonus; mgates gets dollars.
            if (StartupScreen.Connection.Data == ShareChannel.ok)
            {
                Application.ExternalCall("buy", arrayArms [shroomsSlider.currentStep] * rateDollarToArm,arrayCost[shroomsSlider.currentStep],arrayBonus [shroomsSlider.currentStep]);
            }
            if (StartupScreen.Connection.Data == ShareChannel.web)
            {
                Application.ExternalCall("buy", arrayCost [shroomsSlider.currentStep], arrayBonus [shroomsSlider.currentStep]);
            }
            if (StartupScreen.Connection.Data == ShareChannel.mgates)
            {
                Application.ExternalCall("buy", arrayArms [shroomsSlider.currentStep]);
            }
        }

        void RequestInvite(object sender, System.EventArgs eventData)
        {
            Packet packet = new InviteRequestPacket();
            // The server reply goes to OnByFacebookClick(object, EventArgs), not to the
            // parameterless overload.
            ServerHandler.QueuePacketWithCallback(packet, new System.EventHandler(OnByFacebookClick));
        }

        void OnByFacebookClick(object sender, System.EventArgs eventData)
        {
            // this==null uses Unity's overloaded comparison to skip replies that arrive after the
            // component is destroyed. sender carries the URL base string.
            if(this==null||sender==null){return;}
            // Appends the amount and, when it is non-zero, the bonus; for example
            // '&amount=50&bonus=5'.
            var data =(string)sender + "&amount="+arrayCost[shroomsSlider.currentStep]+(arrayBonus [shroomsSlider.currentStep]==0?string.Empty:"&bonus="+arrayBonus [shroomsSlider.currentStep]);
            World.m_Facebook.OpenUrl(data);
        }
        void OnShroomsSliderChange(UISlider sender)
        {
            // Requests fresh shop data, which comes back through OnShopLoad, then redraws the
            // label with the current tables.
            World.GetCharacter().GetInventory().ShopDataLoad();
            UpdateShroomsCostContent();
        }
        void OnGoldSliderChange(UISlider sender)
        {
            UpdateGoldCostContent();
        }
                
        void OnAddGoldClick()
        {
            // The exchange is only sent when the balance covers the selected amount; otherwise
            // dialog 117 is shown.
            if(character.GetExperience()>=gold)
            {
                var packet = new AddGoldPacket (gold);
                ServerHandler.QueuePacketWithCallback (packet, new System.EventHandler(OnCharacterUpgrated));
            }
            else
            {
                Dlg.ShowDialogWindowNGUI(117);
            }
        }
        
        void OnCharacterUpgrated(object sender, System.EventArgs eventData)
        {
            if(this==null){return;}
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // The gold amount is read before InitializeGoldArray resets the slider and rebuilds
            // the table for the new balance.
            string txt=arrayRateGold[goldSlider.currentStep];
            string[] arr=txt.Split(':');
            dict.Add("value","[dea613]"+arr[1].ToString()+"[-]");
            dict.Add("icon","[i:i_gold]");
            
            InitializeGoldArray();
            UpdateGoldCostContent();
            Dlg.ShowDialogWindowNGUI(98,dict);
        }
     
        void OnByEmailClick()
        {
            
                int count=0;
                // Asks the Android notification plugin how many mail clients exist; if there are
                // none, a notice dialog is shown instead.
                using ( AndroidJavaClass cls = new AndroidJavaClass(NotificationPlugin.NotificationPakadgeName) )
                {
                    count = cls.CallStatic<int> ("getMailClients");
                }
                if(count>0)
                {
                    
                    World.IsPurchaseActive=true;

                    // The body text gets the invite link and code, and each '#' becomes a line
                    // break.
                    var email_body=Locale.GetText(1813).Replace("&link","http://game.example/link/index/"+character.InviteCode);

                    email_body=email_body.Replace("&code",character.InviteCode);
                    var email_topic = Locale.GetText(1508);

                    email_body = email_body.Replace("#","\n");
                    
                    NotificationPlugin.SendInvite(email_topic,email_body);
                }
                else
                { 
                Dlg.ShowDialogWindowNGUI(new WrapWndParams(1310) { IconName="ib_notice", Message=Locale.GetText(1238),Caption=Locale.GetText(1310),sound=EDialogSound.ui_neudacha});
                }
        }

        void OnEnterInviteCodeClick()
        {
            GameObject clientDialog = World.CreateDialogSnapped ("GUIInterface/GUIInviteCodeDialog", ScreenOptions.InviteCodeDialog(), true, true);
            InviteCodeDialogHandler dh=clientDialog.GetComponent<InviteCodeDialogHandler>();
            dh.callback=new ButtonResultHandler(OnInviteCodeSubmit);    
        }

        void OnClickInviteOk()
        {
            Application.ExternalCall("invite");
        }
        
        bool OnInviteCodeSubmit(object sender, EButton btn)
        {
            InviteCodeDialogHandler dh=(InviteCodeDialogHandler)sender;
            // Back closes the dialog. An empty code returns false without destroying the dialog;
            // otherwise the trimmed code is sent and the dialog is destroyed.
            if(btn == EButton.Back)
            {
                GameObject.Destroy(dh.gameObject);
            }
            else
            {
                if(dh.codeInput.text.Trim()==string.Empty)
                {
                    return false;
                }
                Packet packet = new InviteCodePacket(dh.codeInput.text.Trim());
                ServerHandler.QueuePacketWithCallback(packet,new System.EventHandler( OnInviteCodeSubmitSuccess ));
                GameObject.Destroy(dh.gameObject);             
            }
            
            return true;
        }
        
        void OnInviteCodeSubmitSuccess(object sender, System.EventArgs e)
        {
            if(this==null){return;}
            if(sender==null)
            {
                return;
            }
            // Error codes 11101, 11100 and 11102 map to dialogs 215, 216 and 217; other error
            // codes show nothing.
            if(sender.GetType()==typeof(ServerErrorResponse))
            {
                var res=(ServerErrorResponse)sender;
                switch (res.ErrorCode)
                {
                    case 11101:
                        Dlg.ShowDialogWindowNGUI (215);
                        break;
                        
                    case 11100:
                        Dlg.ShowDialogWindowNGUI (216);
                        break;
                        
                    case 11102:
                        Dlg.ShowDialogWindowNGUI (217);
                        break;
                }
                return;
            }
            // A successful reply is a dictionary, and referer_id is stored on the character when
            // present.
            var result=(Dictionary<string, object>)sender;
            
            string emailAddr=string.Empty;
            
            if(result.ContainsKey("referer_id"))
            {
                World.GetCharacter().referer_id = (int)result["referer_id"];
            }
            if(result.ContainsKey("referer_name"))
            {
                 emailAddr=result["referer_name"].ToString();
            }
        }
        void RemoveBonusBaloon()
        {
            // Clears the flag so later redraws keep the balloon hidden until UpdatePram recomputes
            // it.
            isFirstPayBonus=false;
            ShowFirstBonusTime(false);
        }
        
        void OnSMSByEmailClick(object sender, System.EventArgs eventData)
        {

                int count=0;
                using ( AndroidJavaClass cls = new AndroidJavaClass(NotificationPlugin.NotificationPakadgeName) )
                {
                    // The SMS app is opened only when the plugin reports SMS as enabled.
                    count = cls.CallStatic<int> ("checkSMSEnable");
                }
                if(count>0)
                {
                    
                    World.IsPurchaseActive=true;

                    Application.OpenURL("sms://?body=AngryHeroes");
                
                }else
                {
                    Dlg.ShowDialogWindowNGUI(new WrapWndParams(1311) { IconName="ib_notice", Message=Locale.GetText(1238),Caption=Locale.GetText(1311),sound=EDialogSound.ui_neudacha});
                }
            }

            void OnByFacebookClick()
            {
            // Logs in through the social plugin, starting a new login when there is no current
            // social session.
            if(SocialPlugin.currentSocial==null)
            {
                SocialPlugin.Login(SocialPlugin.SocialOuthType.odnoclassniki);
            }else
            {
                SocialPlugin.currentSocial.Login();
            }
        }

        void OnArmsReceiveArms (object sender, System.EventArgs eventData)
        {
            // Clicking the dealer jumps its scenario to the glad step.
            ShroomGuySprite.SpriteClip.scenario.JampToStep("glad");
        }

        void InitSpringGuyAnimation()
        {
            ShroomGuyClip=SpriteAnimationUtility.LoadClipFromFile("dealer_clip");
            // Without the clip no sprite is created, and ShroomGuySprite stays null.
            if(ShroomGuyClip==null){return;};
            
            ShroomGuySprite=new GUIJalrizo.AnimationsGUI(this.transform);
            ShroomGuySprite.Rect=new Rect(0,0,100,100);
            
            // If the atlas is not loaded yet, the scenario is built in the Loaded callback;
            // otherwise it is built immediately.
            if(ShroomGuyClip.atlas==null)
            {
                ShroomGuyClip.Loaded=new System.EventHandler(OnShroomGuyClipLoaded);
            }else
            {
                OnShroomGuyClipLoaded(null,null);
            }
        }

        void OnShroomGuyClipLoaded(object sender, System.EventArgs e)
        {
            var scenario=new SpriteAnimationScenario(ShroomGuyClip);
            // The integer overload of Random.Range excludes the maximum, so this gives 3 or 4
            // rounds.
            var randCount=UnityEngine.Random.Range(3,5);
            
            SpriteAnimationScenarioStep idle_b;
            SpriteAnimationScenarioStep idle=null;
            
            idle_b=scenario.AddStep("idle", "idle_b", ESpriteAnimationScenarioAction.Play);
            scenario.CurrentStep=idle_b;
            
            // Each round is decoy looped 1 or 2 times, then glad, then idle; idle_b opens the
            // scenario before the first round.
            for(int i=0;i<randCount;i++)
            {
                scenario.AddStep("decoy", "decoy", ESpriteAnimationScenarioAction.LoopCount,UnityEngine.Random.Range(1,3));
                scenario.AddStep("glad", "glad", ESpriteAnimationScenarioAction.Play);
                idle = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
            }
           
            // The final idle jumps back to idle_b, so the scenario repeats.
            idle.action=ESpriteAnimationScenarioAction.PlayAndJamp;
            idle.nextStepName="idle_b";
                
            ShroomGuyClip.scenario=scenario;
            
            ShroomGuySprite.clickEventDown=new System.EventHandler(OnArmsReceiveArms);
            ShroomGuySprite.Visible=true;
            
            
            ShroomGuySprite.SpriteClip=ShroomGuyClip;
            // Playback starts in OnStartSpringAnimation once Init calls back.
            ShroomGuySprite.Init(this.transform,new System.EventHandler(OnStartSpringAnimation));
        }
        
        void OnStartSpringAnimation(object sender, System.EventArgs e)
        {
            ShroomGuySprite.Start(0);
        }

        void OnDestroy()
        {
            if(World.GetCharacter()!=null)
            {
                // New delegates for the same methods and target compare equal to the ones added,
                // so they unregister them.
                World.GetCharacter().RemoveExperienceChanged(new ProgressCallback(OnBeforeBuyItem));
                World.GetCharacter().GetInventory().RemoveShopLoadListener(new System.EventHandler(OnShopLoad));
            }
            if(ShroomGuySprite!=null)
            {
                ShroomGuySprite.Delete();
            }
            
            if(Camera.mainCamera!=null)
            {
                Camera.mainCamera.SendMessage("ResetCamera2D");
            }
            SpriteAnimationUtility.ClearCache();
        }

        void UpdateArmsAccount()
        {
            // The balance is only requested on the mgates channel.
            if(StartupScreen.Connection.Data==ShareChannel.mgates)
            {
            Packet p = new MgatesBalancePacket ();
            ServerHandler.QueuePacketWithCallback(p, new EventHandler(OnReceiveArms));
            }
        }

        void OnReceiveArms(object sender, System.EventArgs e)
        {
            // A null reply sets the balance to 0, a non-int reply keeps the previous balance, and
            // the label is redrawn in every case.
            if(sender==null){
                arms=0;
            }else if(sender is int)
            {
                arms=(int)sender;
            }
            UpdateArmsBalance();
        }

        /// <summary>
        /// On an experience change: refresh the balance, drop the first-pay balloon, refresh the
        /// price registry, then rebuild both sliders and their labels.
        /// </summary>
        void OnBeforeBuyItem (int prev, int curr){
            UpdateArmsAccount();
            RemoveBonusBaloon();
            PriceRegistry.Refresh ();
            InitializeShroomsGoldSliders();
        }
        
        void UpdateArmsBalance()
        {
            customBalance.text=Locale.GetText(1755)+" [79b79b]"+arms.ToString()+" ARM[-]";
        }
        
    }
