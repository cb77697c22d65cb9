namespace ozWBXML
{
    /// <summary>
    /// Root of a Service Indication document.
    /// </summary>
    class ozXMLNodeSINode : ozXMLNode
    {
    }
}
