/// <summary>
/// Has only a private constructor that calls an empty Init, so only code inside the class can
/// create an instance.
/// </summary>
public class InfoBoardInfo
{
    #region Private Properties / References

    #endregion

    #region Constructor

    private InfoBoardInfo()
    {
        Init();
    }



    #endregion

    #region Event / Delegates


    #endregion

    #region Public Methods



    #endregion

    #region Methods

    private void Init()
    {


    }



    #endregion
}
