using System;
using System.Collections.Generic;
using System.Linq;

namespace DALRAREL
{
    /// <summary>
    /// Define uma lista de <see cref="ServiceEndPoint"/>.
    /// </summary>
    public class ServiceEndPointCollection : List<ServiceEndPoint>
    {
        private int _markIndex = 0;
        private int _selectedIndex = 0;

        /// <summary>
        /// Propriedade que retorna o index atual.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }

        /// <summary>
        /// Retorna o ServiceEndPoint atual.
        /// </summary>
        public ServiceEndPoint GetServiceEndPoint()
        {
            return this[_selectedIndex];
        }

        /// <summary>
        /// Marca o service endpoint inicial.
        /// </summary>
        public void MarkStartEndPoint()
        {
            _markIndex = _selectedIndex;
        }

        /// <summary>
        /// Move o próximo service endpoint.
        /// </summary>
        public bool MoveServiceEndPointNext()
        {
            _selectedIndex++;
            if (_selectedIndex >= this.Count)
                _selectedIndex = 0;
            if (_selectedIndex == _markIndex)
                return false;
            return true;
        }

        /// <summary>
        /// Método para limpar os items da coleção
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            _selectedIndex = 0;
        }
    }
}
