namespace dordeTia
{
    /// <summary>
    /// The type of Main's certAccepter field, which nothing sets or reads.
    /// </summary>
    class ozCertificateAccepterPolicy
    {
    }
}
