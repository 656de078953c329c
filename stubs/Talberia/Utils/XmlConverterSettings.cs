// Substituto da biblioteca Talberia do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
namespace Talberia.Utils
{
    /// <summary>
    /// Define as opções de conversão de um objeto em xml.
    /// </summary>
    public class XmlConverterSettings
    {
        /// <summary>
        /// Propriedade que indica se os atributos xmlns são removidos.
        /// </summary>
        public bool RemoveNamespaces { get; set; }

        /// <summary>
        /// Propriedade que indica se os espaços entre as tags são removidos.
        /// </summary>
        public bool RemoveSpaceBetweenTags { get; set; }

        /// <summary>
        /// Propriedade que indica se a declaração &lt;?xml ...?&gt; é removida.
        /// </summary>
        public bool RemoveXmlVersion { get; set; }
    }
}
