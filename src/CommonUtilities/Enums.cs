/*
 * Enumerations shared by business rules, data objects and services. Each member takes the default
 * underlying values 0, 1, 2… in declared order. Reordering or inserting a member therefore changes
 * the number of each later member. MellelixEntity, ResourceType and AssociatedContactType are used
 * together with entity IDs in the data objects.
 */
namespace Mellelix.CommonUtilities
{
    public enum GLAccountType { Asset, Liability, Equity, Income, Expense }
    public enum ApplicationType { Client, Service, Web }
    public enum EventLogEntryTypeMellelix { Information, Warning, Error }
    public enum EventCategory { General, Security, Customers, Products, Financial, FixedAsset, Admin, Schedule, Email }
    /// <summary>
    /// None is 0, the value an unset MellelixEntity field holds.
    /// </summary>
    public enum MellelixEntity { None, Customer, Product, StaffMember, FixedAsset, Invoice, Quote, Supplier, Transaction }
    public enum AuditChangeEntityKey { CustomerCode, CustomerName, CreditLimit, ProductCode, ProductDescription, CostPrice, StaffCode, StaffName, AssetCode, AssetDescription, AssetLocation }
    /// <summary>
    /// BRStaff treats Document apart from the other two: GetImageThumbnails takes Image and
    /// ImageThumbnail, and GetDocuments takes only Document.
    /// </summary>
    public enum ResourceType { Image, Document, ImageThumbnail }
    public enum LookupExternal { Branch, Department, CustomerGroup, CustomerType, PaymentMethod, Depreciation, BudgetType, PaymentGroup, StaffDepartment, FixedAssetGroup, Title, PricingLevel }
    public enum LookupInternal { AuditNumType, ResourceType, TaxModeType, ProductTransactionType, InvoiceStatusType, ImportExportFileType }
    public enum ImportExportType { Import, Export }
    public enum ImportExportFileType { CSV }
    public enum AuditNumType { General, Customer, Product, Cashbook, BankRec, FixedAsset, Journal }
    public enum CashbookCSVBank { Generic, DateAmountPayee }
    public enum DataConverterType { Customers, Products, GLAccounts }
    public enum FinJournalSource { General, Customer, Product, Cashbook, FixedAsset, Opening, YearEnd, Tax, Revaluation }
    public enum TaxModeType { Inclusive, Exclusive }
    public enum ReportParameterDisplayType { All, Visible }
    public enum ReportType { Common, Custom }
    /// <summary>
    /// Stored next to an EntityID in DOAssociatedContact and DOEmailLink.
    /// </summary>
    public enum AssociatedContactType { Customer, Supplier, StaffMember }
    public enum EmailLinkTypes { Invoice, Receipt, Statement, Quote }
    public enum TemplateTypes { Invoice, Receipt, Statement }
    /// <summary>
    /// All comes first, so it is 0.
    /// </summary>
    public enum InvoiceStatusType { All, Pending, Posted }
    public enum ProductPricingLevelType { EntityProduct, EntityProductType, EntityProductGroup, EntityProductSubGroup }
    public enum PeriodicChargeEntityType { Customer }
    public enum BackorderOrderBy { None, Customer, Product, Date }
    public enum OrderByDirection { Asc, Desc }
    public enum FixedAssetGridViewDef { Standard }
    public enum ProductGridViewDef { Standard }
    public enum LookupGridType { Products, Kitsets, Serialised }
    public enum JournalExportTypes { Depreciation, Sale }
    public enum ProductTransactionType { Receive, Transfer, ManualSale, Order, WriteOff, Invoice, CreditNote, Assemble, Disassemble, Stocktake }
}
