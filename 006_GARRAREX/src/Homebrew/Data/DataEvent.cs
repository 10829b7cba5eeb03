namespace Homebrew.Data
{
    /// <summary>
    /// Values follow declaration order: Init 0, Added 1, Changed 2, Removed 3. An unset DataEvent
    /// therefore reads as Init, not as a real change. Inserting a member shifts the numbers of all
    /// members after it. A switch over this enum should handle all four values.
    /// </summary>
    public enum DataEvent
    {
        /// <summary>
        /// <para>Initialisation complete, you have got previously missed changed event message without attribute names and values.</para>
        /// <para>Because during initialisation a bucket might be updated and bucket may have changed, attributes in bucket collection attributes may changed.<br/>
        /// On initialization you may have got the bucket attributes that has been missing, is now renamed, removed.</para>
        /// <para>After <b>initialised </b> message you can safely access attributes guaranteed to exist.</para>
        /// </summary>
        Init,

        /// <summary>
        /// <para>An attribute has been added to the bucket, you can use <b>newAttributeName</b> property have the attribute name. Or "null" value if attribute has no name.</para>
        /// <para>If attribute name exists and is not empty you can use dot notation to access an attribute with a name, e.g. <b>Bucket.attributes.MyAttribute</b></para>
        /// </summary>
        Added,

        /// <summary>
        /// <para>An attribute previously added under and known by a name has been changed.<br/></para>
        /// <para>The value is guaranteed to not be null however data can be:<br/>
        /// <list>
        /// <listheader>
        /// <description>Type may be: </description>
        /// </listheader>
        /// <item>
        /// <description>- <b>Empty:</b> If value of the attribute is empty string.</description>
        /// </item>
        /// <item>
        /// <description>- <b>Undefined:</b> In case <b>typeOfAttribute = Array</b> any non existing index of this array is represented as "undefined" in Javascript and maps to <b>UndefinedData</b> type in C# </description>
        /// </item>
        /// <item>
        /// <description>- <b>Int, Long, Float, Boolean, String:</b> Primitie types</description>
        /// </item>
        /// <item>
        /// <description>- <b>Array:</b> List of values [ <b>Undefined, Empty, Int, Long, Float, Boolean, String, Object</b>], all attributes are "packed" dense, removed attributes in the middle are not left out, instead of attribute index will be "undefined" and typeOfAttribute of type UndefinedData</description>
        /// </item>
        /// <item>
        /// <description>- <b>Object:</b> map of key value pairs [<b>String<-> <b>Undefined, Empty, Int, Long, Float, Boolean, String, Object</b>]. </description>
        /// </item>
        /// </list>
        /// </para>
        /// </summary>
        Changed,

        /// <summary>
        /// An attribute has been removed.
        /// </summary>
        Removed
    }
}
