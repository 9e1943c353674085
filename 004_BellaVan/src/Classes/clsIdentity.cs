/*
 * Builds identity lists (ID and name) sorted by name. They are read through a data context that
 * this class creates for itself rather than the shared one in clsPublic. Either overload can
 * append a placeholder entry with ID 0 at the end, after the sorted rows.
 */
namespace BellaVan.Classes
{
    using System.Collections.Generic;
    using System.Linq;

    class clsIdentity
    {
        /// <summary>
        /// A context separate from clsPublic's shared one, created with each instance from the same
        /// connection string.
        /// </summary>
        BellaVanRepositorydbmlDataContext BellaVanRepositorydbmlDataContextInstance = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
        internal List<IdentityProperty> IdentityList(bool NewIdentityText)
        {
            List<IdentityProperty> Identity = BellaVanRepositorydbmlDataContextInstance.tblIdentities
                .OrderBy(Identity => Identity.IdentityName)
                .Select(Identity => new IdentityProperty
                {
                    IdentityID = Identity.IdentityID,
                    IdentityName = Identity.IdentityName
                }).ToList();

            // The placeholder is added after ToList, so it always sits last and is never sorted in
            // among real names.
            if (NewIdentityText)
            {
                Identity.Add(new IdentityProperty()
                {
                    IdentityID = 0,
                    IdentityName = "*** جدید ***"
                });

            }

            return Identity;
        }

        internal List<IdentityProperty> IdentityList(bool NewIdentityText, string IdentityNoInList)
        {
            // Leaves out every row whose name equals IdentityNoInList; otherwise it works like the
            // one-argument overload.
            List<IdentityProperty> Identity = BellaVanRepositorydbmlDataContextInstance.tblIdentities
                .OrderBy(Identity => Identity.IdentityName)
                .Where(Identity => Identity.IdentityName != IdentityNoInList)
                .Select(Identity => new IdentityProperty
                {
                    IdentityID = Identity.IdentityID,
                    IdentityName = Identity.IdentityName
                }).ToList();

            if (NewIdentityText)
            {
                Identity.Add(new IdentityProperty()
                {
                    IdentityID = 0,
                    IdentityName = "*** جدید ***"
                });
            }

            return Identity;
        }


        public class IdentityProperty
        {
            public int IdentityID { get; set; }
            public string IdentityName { get; set; }
        }
    }
}
