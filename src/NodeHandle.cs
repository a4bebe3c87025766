/// <summary>
/// Value-type handle to a node holding an index, a parent hash and a value, where index -1 means no
/// node and isInit marks setup by a constructor or Init.
/// </summary>
struct NodeHandle<T>
{
    public int nodeIndex;
    public int parentHashID;
    public T value;
    public bool isInit;

    /// <summary>
    /// Default fields leave isInit false, so this handle is never valid.
    /// </summary>
    public static NodeHandle<T> Null = new NodeHandle<T>();

    public NodeHandle(T value)
    {
        nodeIndex = -1;
        this.value = value;
        isInit = true;
        parentHashID = 0;
    }

    public NodeHandle(int idx, T value, int hashid)
    {
        nodeIndex = idx;
        this.value = value;
        isInit = true;
        parentHashID = hashid;
    }

    public bool isValid
    {
        get { return isInit && nodeIndex != -1; }
    }

    public void Init()
    {
        nodeIndex = -1;
        isInit = true;
        parentHashID = 0;
    }

    /// <summary>
    /// Keeps Init's defaults and also clears value, which Init leaves alone.
    /// </summary>
    public void Reset()
    {
        Init();
        value = default(T);
    }

    public override string ToString()
    {
        return string.Concat(new object[] { nodeIndex, ",", parentHashID, ",", isInit, ",", value.ToString() });
    }
}
