namespace ZenlaNia.Core.ContentManagement.Client;

public partial class _Imports {
}
