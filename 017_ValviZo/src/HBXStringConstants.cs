/// <summary>
/// Stand-in for the user repository's hidden string table, whose data is not in the tree: every
/// entry is null (see README.md, "Hidden strings").
/// </summary>
internal static class HBXStringConstants
{
    public static readonly string UserRepository_00000003909 = null;
    public static readonly string UserRepository_00000003910 = null;
    public static readonly string UserRepository_00000003911 = null;
    public static readonly string UserRepository_00000003912 = null;
    public static readonly string UserRepository_00000003913 = null;
    public static readonly string UserRepository_00000003919 = null;
    public static readonly string UserRepository_00000003932 = null;
    public static readonly string UserRepository_00000003959 = null;
    public static readonly string UserRepository_00000003982 = null;
    public static readonly string UserRepository_1953001167 = null;
    public static readonly string UserRepository_3185279381A2F1F23108 = null;
    public static readonly string UserRepository_3185279381E69BEA8C53 = null;
    public static readonly string UserRepository_LastLoginKeyLog = null;
}
