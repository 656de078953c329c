// Substituto da biblioteca Otimiza do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
using System.Collections.Generic;

namespace Otimiza
{
    /// <summary>
    /// Dicionário base das coleções de chave e valor.
    /// </summary>
    public class CustomDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
