/*
 * Declares named identifiers for the NF-e web services and event kinds, plus a query type enum
 * with one STATUS member.
 */
namespace sincronizador_xml_nfe
{
    public enum ServicosNFE
    {
        NfeRecepcao,
        NfeRetRecepcao,
        NfeInutilizacao,
        NfeConsultaProtocolo,
        NfeStatusServico,
        RecepcaoEvento,
        NfeConsultaCadastro,
        ProcNfe,
        ProcEventoCartaCorrecao,
        ProcEventoCancelamento
    }

    public enum TiposConsultaStatusServioNFE
    {
        STATUS
    }
}
