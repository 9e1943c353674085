/*
 * Builds location lists (ID and name) sorted by name. They are read through a data context each
 * clsLocation instance makes from clsPublic.strConnectionString instead of clsPublic's shared
 * context. Both overloads may add a placeholder entry with LocationID 0 after the sorted rows.
 */
namespace BellaVan.Classes
{
    using System.Collections.Generic;
    using System.Linq;

    class clsLocation
    {
        /// <summary>
        /// A per-instance context, so entities loaded here are tracked apart from those in
        /// clsPublic's shared context.
        /// </summary>
        BellaVanRepositorydbmlDataContext BellaVanRepositorydbmlDataContextInstance = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);

        internal List<LocationProperty> LocationList(bool NewLocationText)
        {
            List<LocationProperty> Location = BellaVanRepositorydbmlDataContextInstance.TblLocations
                .OrderBy(Location => Location.LocationName)
                .Select(Location => new LocationProperty
                {
                    LocationID = Location.LocationID,
                    LocationName = Location.LocationName
                }).ToList();

            // Appended after ToList, so the ID-0 placeholder is always the last item regardless of
            // sorting.
            if (NewLocationText)
            {
                Location.Add(new LocationProperty()
                {
                    LocationID = 0,
                    LocationName = "*** جدید ***"
                });

            }

            return Location;
        }

        internal List<LocationProperty> LocationList(bool NewLocationText, string LocationNoInList)
        {
            // The name in LocationNoInList is filtered out in the query; for example, passing a
            // location's own name drops it from the list.
            List<LocationProperty> Location = BellaVanRepositorydbmlDataContextInstance.TblLocations
                .OrderBy(Location => Location.LocationName)
                .Where(Location => Location.LocationName != LocationNoInList)
                .Select(Location => new LocationProperty
                {
                    LocationID = Location.LocationID,
                    LocationName = Location.LocationName
                }).ToList();

            if (NewLocationText)
            {
                Location.Add(new LocationProperty()
                {
                    LocationID = 0,
                    LocationName = "*** جدید ***"
                });

            }

            return Location;
        }


        public class LocationProperty
        {
            public int LocationID { get; set; }
            public string LocationName { get; set; }
        }
    }
}
