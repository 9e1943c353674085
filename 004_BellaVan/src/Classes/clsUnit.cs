/*
 * Returns units (ID and name) ordered by name, queried through a data context each clsUnit
 * instance opens for itself from clsPublic.strConnectionString. Both overloads can append a
 * placeholder unit with UnitID 0 after the sorted units.
 */
namespace BellaVan.Classes
{
    using System.Linq;
    using System.Windows.Forms;
    using System.Collections.Generic;

    class clsUnit
    {
        /// <summary>
        /// Separate from clsPublic's shared context, so units tracked here are not the same objects
        /// as those loaded there.
        /// </summary>
        BellaVanRepositorydbmlDataContext BellaVanRepositorydbmlDataContextInstance = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
        internal List<UnitProperty> UnitList(bool NewUnitText)
        {
            List<UnitProperty> unit = BellaVanRepositorydbmlDataContextInstance.TblUnits
                .OrderBy(unit => unit.UnitName)
                .Select(unit => new UnitProperty
                {
                    UnitID = unit.UnitID,
                    UnitName = unit.UnitName
                }).ToList();

            // Added after sorting, so the placeholder stays last.
            if (NewUnitText)
            {
                unit.Add(new UnitProperty()
                {
                    UnitID = 0,
                    UnitName = "*** جدید ***"
                });

            }

            return unit;
        }

        internal List<UnitProperty> UnitList(bool NewUnitText, string UnitNoInList)
        {
            // Drops every unit named UnitNoInList; the rest of the list is built as in the
            // one-argument overload.
            List<UnitProperty> unit = BellaVanRepositorydbmlDataContextInstance.TblUnits
                .OrderBy(unit => unit.UnitName)
                .Where(unit => unit.UnitName != UnitNoInList)
                .Select(unit => new UnitProperty
                {
                    UnitID = unit.UnitID,
                    UnitName = unit.UnitName
                }).ToList();

            if (NewUnitText)
            {
                unit.Add(new UnitProperty()
                {
                    UnitID = 0,
                    UnitName = "*** جدید ***"
                });

            }

            return unit;
        }


        public class UnitProperty
        {
            public int UnitID { get; set; }
            public string UnitName { get; set; }
        }
    }
}
