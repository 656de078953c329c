/*
 * Holds four strings from a login, each property reading and writing its own private backing field
 * without checks.
 */
using System.Xml.Serialization;

namespace DALRAREL.Data
{
    public class LoginResponse
    {
        /// <summary>
        /// Each field stays null until its property is set.
        /// </summary>
        private string _login;
        private string _empresaNome;
        private string _empresaCnpj;
        private string _usuarioNome;

        public string Login { get { return _login; } set { _login = value; } }
        public string EmpresaNome { get { return _empresaNome; } set { _empresaNome = value; } }
        public string EmpresaCnpj { get { return _empresaCnpj; } set { _empresaCnpj = value; } }
        public string UsuarioNome { get { return _usuarioNome; } set { _usuarioNome = value; } }
    }
}
