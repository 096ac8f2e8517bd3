/*
 * Integration tests for fixed assets. They cover unique types and locations, monthly depreciation
 * in the main and a second book, and asset counts in which staff enrol per location. Each asset
 * gets its own new type with a 12% rate and a purchase value of 1200 on 1 January 2025.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.Staff;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    public class FixedAssetTests : ServerTest
    {
        /// <summary>
        /// A new channel is opened on each use.
        /// </summary>
        private static IBFFixedAsset Assets => Channel<IBFFixedAsset>();

        private static DOFixedAsset Asset(string code, string type, bool diminishing)
        {
            var asset = Assets.CreateFixedAsset();
            asset.AssetCode = code;
            asset.PurchaseValue = asset.BookValue = 1200;
            asset.PurchaseDate = new DateTime(2025, 1, 1);
            // Saving a type whose description is already in use faults, so every call must pass a
            // new description.
            asset.FixedAssetTypeID = Assets.SaveFixedAssetType(new DOFixedAssetType { FixedAssetTypeID = int.MinValue, Description = type, DiminishingValue = diminishing, DepreciationRate = 12, IsActive = true }, false).FixedAssetTypeID;
            return Assets.SaveFixedAsset(asset, false);
        }

        [Fact]
        public void TypesAndLocationsAreUniqueAndKeptWhileAssetsUseThem()
        {
            var asset = Asset("FA-1", "FA Vehicles", false);
            Assert.ThrowsAny<FaultException>(() => Assets.SaveFixedAssetType(new DOFixedAssetType { FixedAssetTypeID = int.MinValue, Description = "FA Vehicles" }, false));
            var location = Assets.SaveFixedAssetLocation(new DOFixedAssetLocation { FixedAssetLocationID = int.MinValue, Description = "FA Yard", IsActive = true });
            // Links the type to the location; the following assert expects exactly one such link.
            Assets.SaveFixedAssetTypeLocation(new DOFixedAssetTypeLoc { FixedAssetTypeLocID = int.MinValue, FixedAssetTypeID = asset.FixedAssetTypeID, FixedAssetLocationID = location.FixedAssetLocationID });
            Assert.Single(Assets.GetFixedAssetTypeLocations(asset.FixedAssetTypeID));
            asset.FixedAssetLocationID = location.FixedAssetLocationID;
            Assets.SaveFixedAsset(asset, false);
            // The location cannot be purged while an asset uses it.
            Assert.ThrowsAny<FaultException>(() => Assets.PurgeFixedAssetLocation(location));
            // Sets department 9 on the assets in code range FA-1 to FA-1 at this location.
            Assets.SwapDepartments(0, "FA-1", "FA-1", 0, location.FixedAssetLocationID, 9);
            Assert.Equal(9, Assets.GetFixedAssets(0, "FA-1", "FA-1", 0, 0).Single().DepartmentID);
        }

        [Fact]
        public void AssetsDepreciateOnceAMonthInEachBook()
        {
            var straight = Asset("FA-2", "FA Straight", false);
            var diminishing = Asset("FA-3", "FA Diminishing", true);
            var book = Assets.SaveDepreciation(new DOLookupExternal { LookupExternalID = int.MinValue, Description = "FA Tax book", IsActive = true }, false);
            Assets.ProcessDepreciation(new DateTime(2025, 1, 10));
            // A second run in the same month adds nothing; February adds the second month.
            Assets.ProcessDepreciation(new DateTime(2025, 1, 20));
            Assets.ProcessDepreciation(new DateTime(2025, 2, 10));
            // Straight line: 1200 × 12% / 12 = 12 a month, and two months give 1176.
            Assert.Equal(1176, Assets.GetFixedAssetByAssetCode("FA-2").BookValue);
            // Diminishing value in the second book: 1200 × 0.99 = 1188, then 1188 × 0.99 =
            // 1176.12.
            Assert.Equal(1176.12, Assets.CalculateBookValue(diminishing.FixedAssetID, book.LookupExternalID).BookValue, 2);
            var january = Assets.GetFixedAssetTransactions(straight.FixedAssetID, 0, new DateTime(2025, 1, 1), new DateTime(2025, 1, 31)).Single();
            // An asset with depreciation transactions cannot be deleted.
            Assert.ThrowsAny<FaultException>(() => Assets.DeleteFixedAsset(straight.FixedAssetID));
            // Reversing January adds its 12 back: 1176 + 12 = 1188.
            Assets.ReverseAndDeleteTransactions(january);
            Assert.Equal(1188, Assets.GetFixedAssetByAssetCode("FA-2").BookValue);
            // Passing true deletes the book, and its transactions go with it.
            Assets.SaveDepreciation(book, true);
            Assert.Empty(Assets.GetFixedAssetTransactions(straight.FixedAssetID, book.LookupExternalID, DateTime.MinValue, DateTime.MaxValue));
        }

        [Fact]
        public void AssetCountsOneAtATimeWithStaffByLocation()
        {
            var shed = Assets.SaveFixedAssetLocation(new DOFixedAssetLocation { FixedAssetLocationID = int.MinValue, Description = "FA Shed", IsActive = true });
            var rec = Assets.CreateFixedAssetReconciliation(false);
            // A second reconciliation cannot be created while this one is open.
            Assert.ThrowsAny<FaultException>(() => Assets.CreateFixedAssetReconciliation(true));
            var user = Assets.ReconciliationEnrolUser(shed, rec, new DOStaffMember { StaffMemberID = 5 }, false);
            user.IsFinalised = true;
            Assets.SaveReconciliationUser(user);
            // A finalised location drops out of the locations still to be counted.
            Assert.DoesNotContain(Assets.GetRecNonFinalisedLocations(rec, true), l => l.Description == "FA Shed");
            var other = new DOStaffMember { StaffMemberID = 6 };
            // A second person is refused for a location that already has one unless the last
            // argument is true.
            Assert.ThrowsAny<FaultException>(() => Assets.ReconciliationEnrolUser(shed, rec, other, false));
            Assets.ReconciliationEnrolUser(shed, rec, other, true);
            Assert.Equal(2, Assets.GetEnrolledRecUsers(rec).Count);
        }
    }
}
