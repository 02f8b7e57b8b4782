/// <summary>
/// Holds twenty-one independent values (two ints, two doubles and seventeen strings), each behind
/// its own Get/Set method pair with no validation, conversion or link between fields. Setters
/// overwrite unconditionally and getters return the stored value as is, so a new instance reports 0
/// for the numbers and null for every string until they are set. Nothing keeps total in step with
/// amount, or position consistent with level; any such relation is left to callers. GetType hides
/// object.GetType with new, so which method runs depends on the static type of the reference.
/// </summary>
internal sealed class RecordInfo
{
    /// <summary>
    /// Defaults to 0, and SetLevel accepts negative or any other int value without a range check.
    /// </summary>
    private int level;
    private int position;
    private string code;
    private string description;
    private string name;
    private string type;
    private string format;
    private string category;
    private string reference;
    private string note;
    private string source;
    private string target;
    private string label;
    private string tag;
    private string group;
    private string detail;
    /// <summary>
    /// amount and total are doubles, so binary rounding applies: a value such as 0.1 is stored as
    /// the nearest double, and sums of such values may not compare equal to exact decimal totals.
    /// </summary>
    private double amount;
    private double total;
    private string status;
    private string title;
    private string owner;

    public int GetLevel()
    {
        return this.level;
    }

    public void SetLevel(int value)
    {
        this.level = value;
    }

    public int GetPosition()
    {
        return this.position;
    }

    public void SetPosition(int value)
    {
        this.position = value;
    }

    public string GetCode()
    {
        return this.code;
    }

    public void SetCode(string value)
    {
        this.code = value;
    }

    public string GetDescription()
    {
        return this.description;
    }

    public void SetDescription(string value)
    {
        this.description = value;
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    /// <summary>
    /// Returns the stored type string only when called through a RecordInfo-typed reference;
    /// through a variable typed as object, the call binds to object.GetType and yields the
    /// System.Type of RecordInfo instead.
    /// </summary>
    public new string GetType()
    {
        return this.type;
    }

    /// <summary>
    /// object has no SetType, so this method always stores into the type field whatever the
    /// reference type.
    /// </summary>
    public void SetType(string value)
    {
        this.type = value;
    }

    public string GetFormat()
    {
        return this.format;
    }

    public void SetFormat(string value)
    {
        this.format = value;
    }

    public string GetCategory()
    {
        return this.category;
    }

    public void SetCategory(string value)
    {
        this.category = value;
    }

    public string GetReference()
    {
        return this.reference;
    }

    public void SetReference(string value)
    {
        this.reference = value;
    }

    public string GetNote()
    {
        return this.note;
    }

    public void SetNote(string value)
    {
        this.note = value;
    }

    public string GetSource()
    {
        return this.source;
    }

    public void SetSource(string value)
    {
        this.source = value;
    }

    public string GetTarget()
    {
        return this.target;
    }

    public void SetTarget(string value)
    {
        this.target = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    public string GetTag()
    {
        return this.tag;
    }

    public void SetTag(string value)
    {
        this.tag = value;
    }

    public string GetGroup()
    {
        return this.group;
    }

    public void SetGroup(string value)
    {
        this.group = value;
    }

    public string GetDetail()
    {
        return this.detail;
    }

    public void SetDetail(string value)
    {
        this.detail = value;
    }

    public double GetAmount()
    {
        return this.amount;
    }

    public void SetAmount(double value)
    {
        this.amount = value;
    }

    public double GetTotal()
    {
        return this.total;
    }

    public void SetTotal(double value)
    {
        this.total = value;
    }

    public string GetStatus()
    {
        return this.status;
    }

    public void SetStatus(string value)
    {
        this.status = value;
    }

    public string GetTitle()
    {
        return this.title;
    }

    public void SetTitle(string value)
    {
        this.title = value;
    }

    public string GetOwner()
    {
        return this.owner;
    }

    public void SetOwner(string value)
    {
        this.owner = value;
    }
}
