namespace ZALVAREN.EddDtmSuite.APP
{
    using ZALVAREN.EddDtmSuite.APP.Model;

    /// <summary>
    /// Pageinfo class.
    /// </summary>
    /// <seealso cref="ZALVAREN.EddDtmSuite.APP.Model.IPageInfo"/>
    public class PageInfo : IPageInfo
    {
        /// <summary>Gets or sets the index of the block.</summary>
        /// <value>The index of the block.</value>
        public int BlockIndex { get; set; }

        /// <summary>The block number.</summary>
        public int BlockNo { get; set; }

        /// <summary>The block type.</summary>
        public string BlockType { get; set; }

        /// <summary>Gets or sets the identifier.</summary>
        /// <value>The identifier.</value>
        public string Id { get; set; }
    }
}
