/*
 * Shows a dialog offering three cave instances. Start fills the three cost labels from price
 * entries 1–3. A button click records mine_num, disables the buttons and checks gold and energy
 * locally. If both checks pass, it sends a blank packet, rechecks energy in the callback, then
 * sends the start packet for mine_num with the spinner shown. When that reply arrives it opens the
 * mine screen and destroys the dialog. The static IsBusy flag is raised when a request begins and
 * lowered in OnDestroy.
 */
using UnityEngine;

public class CaveDlgHandler : MonoBehaviour
{
    /// <summary>
    /// The chosen instance is stored here because the packet callbacks receive no arguments and
    /// read it later.
    /// </summary>
    private int mine_num;

    [SerializeField] private UILabel m_cost1;
    [SerializeField] private UILabel m_cost2;
    [SerializeField] private UILabel m_cost3;

    [SerializeField] private Transform[] m_Buttons;
    internal static bool IsBusy;

    public CaveDlgHandler()
    {
        this.mine_num = 1;
    }
    
    static CaveDlgHandler()
    {
    }

    private void Start()
    {
        string text = Locale.GetText( 930 );
        string text2 = Locale.GetText( 931 );
        string text3 = Locale.GetText( 932 );
        ShroomsCaveInstancePrice prices = (ShroomsCaveInstancePrice)PriceRegistry.GetPrice(ConfigKey.shrooms_cave_instances);
        // Each localized text has its own placeholder replaced. The price array is indexed 1–3
        // here, so entry 0 is not shown.
        m_cost1.text = text.Replace( "&m1", prices.m_Inst[1].cost_[0].ToString() );
        m_cost2.text = text2.Replace( "&m2", prices.m_Inst[2].cost_[0].ToString() );
        m_cost3.text = text3.Replace( "&m3", prices.m_Inst[3].cost_[0].ToString() );
    }

    private void DisableClick()
    {
        Transform[] m_Buttons = this.m_Buttons;
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            Transform transform = m_Buttons[i];
            BoxCollider collider = (BoxCollider)transform.collider;
            // Every button's collider becomes a trigger. EnableClick reverses this on the gold and
            // energy failure paths.
            collider.isTrigger = true;
        }
    }
    private void EnableClick()
    {
        Transform[] m_Buttons = this.m_Buttons;
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            Transform transform = m_Buttons[i];
            BoxCollider collider = (BoxCollider)transform.collider;
            collider.isTrigger = false;
        }
    }
    private void OnClickBtn1( GameObject go )
    {
        this.mine_num = 1;
        this.DisableClick();
        this.ClkShrooms( this.mine_num );
    }
    private void OnClickBtn2()
    {
        this.mine_num = 2;
        this.DisableClick();
        this.ClkShrooms( this.mine_num );
    }
    private void OnClickBtn3()
    {
        this.mine_num = 3;
        this.DisableClick();
        this.ClkShrooms( this.mine_num );
    }

    private void OnDlgBackClick()
    {
        UnityEngine.Object.Destroy( base.gameObject );
    }

    private void ClkShrooms( int clk )
    {
        CaveDlgHandler.IsBusy = true;
        World.RemoveLoadedAssetKey( "90" );
        ShroomsCaveInstancePrice prices = ( (ShroomsCaveInstancePrice)PriceRegistry.GetPrice(ConfigKey.shrooms_cave_instances) );
        // Insufficient gold shows dialog 97, and zero energy shows dialog 96. Both re-enable the
        // buttons.
        if (prices.m_Inst[clk].cost_[0] > World.Instance.Character.GetGold())
        {
            this.EnableClick();
            Dlg.ShowDialogWindowNGUI( 97 );
        }
        else if (World.Instance.Character.GetEnergy() == 0)
        {
            this.EnableClick();
            Dlg.ShowDialogWindowNGUI( 96 );
        }
        else
        {
            // A blank packet refreshes character state before the energy is checked again.
            Packet packet = new BlankPacket();
            ServerHandler.QueuePacketWithCallback( packet, new System.EventHandler( this.OnStateRefreshed ) );
        }
    }

    private void OnStateRefreshed( object sender, System.EventArgs e )
    {
        // A callback can arrive after the dialog is destroyed. Unity's overloaded equality treats
        // a destroyed object as null, so the callback stops here.
        if ((Object)this == (Object)null)
            return;
        if (World.Instance.Character.GetEnergy() == 0)
        {
            Dlg.ShowDialogWindowNGUI( 96 );
            return;
        }
        // This key and spinner state must use the same string that OnMiningStarted clears.
        World.RegisterLoadedAssetKey( "PacketShroomsMiningStart" );

        World.Instance.m_SpinnerHandler.SetState( "PacketShroomsMiningStart", true );
        StartShroomsCavePacket packet = new StartShroomsCavePacket(this.mine_num);
        ServerHandler.QueuePacketWithCallback(packet , new System.EventHandler( this.OnMiningStarted ));
    }
    private void OnMiningStarted( object sender, System.EventArgs e )
    {
        if ((Object)this == (Object)null)
            return;
        World.RemoveLoadedAssetKey( "PacketShroomsMiningStart" );

        World.Instance.m_SpinnerHandler.SetState( "PacketShroomsMiningStart", false );
        // The dialog is destroyed after navigation, and its OnDestroy clears IsBusy.
        World.GoToScreenWithData( EScreenID.shroomsmine, new ScreenState() );
        UnityEngine.Object.Destroy( base.gameObject );
    }

    private void OnDestroy()
    {
        // Runs however the dialog closes, whether by the back button or after mining starts.
        CaveDlgHandler.IsBusy = false;
    }
}
