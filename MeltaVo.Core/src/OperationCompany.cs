/*
 * Operating companies; the mixed-case names alias upper-case ones.
 */
namespace MeltaVo.Core
{
    public enum OperationCompany
    {
        DALDAREN,
        TALDEVEX,
        YACHT, //for debugging mostly (to activate yacht-related features)
        PRITEREL,
        /// <summary>
        /// Each alias takes the value of its upper-case member, so Daldaren equals DALDAREN.
        /// </summary>
        Daldaren = DALDAREN,
        TaldeVex = TALDEVEX,
        Yacht = YACHT,
        iCIMS,
        Prinora,
        _aldaRia,
        Arbeidsbureau,
        Evratec,
        Pellano,
        RALRENOR,
        SOLNERIA,
        NEDERLAND,
        Montreal,
        ENTEGA,
        SwissCare
    }
}
