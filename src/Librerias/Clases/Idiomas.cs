/*
 * Keeps translation tables keyed by language code, each a list of id/value pairs, and answers
 * lookups against the language named current at construction. A language must be registered with
 * AddIdioma before Add can fill it, because each current-language method first finds its index
 * with Buscar. Failures inside these methods are swallowed and yield nothing, "", false or null.
 */
using System;
using System.Collections.Generic;

namespace Librerias.Clases
{
    public class Idiomas
    {
        public class Idioma
        {
            public List<IdiomaItem> l_IdiomaItem;
            public String Codigo = "";

            public class IdiomaItem
            {
                public String Id = "";
                public String Valor = "";

                public IdiomaItem(String pId, String pValor)
                {
                    Id = pId;
                    Valor = pValor;
                }

                /// <summary>
                /// Leaves Valor as "". Idiomas.Get would then return "", which the caption handlers
                /// treat as no translation.
                /// </summary>
                public IdiomaItem(String pId)
                {
                    Id = pId;
                }
            }

            public Idioma(String pCodigo)
            {
                Codigo = pCodigo;
                l_IdiomaItem = new List<IdiomaItem>();
            }

            /// <summary>
            /// Appends without checking for an existing Id. Because Buscar returns the first match,
            /// a later duplicate is never seen by lookups.
            /// </summary>
            public void Agregar(String pId, String pValor)
            {
                l_IdiomaItem.Add(new IdiomaItem(pId, pValor));
            }

            public int Buscar(String pId)
            {
                // Ordinal comparison is case-sensitive, so "Guardar" and "guardar" are different
                // keys; -1 means not found.
                return l_IdiomaItem.FindIndex(_IdiomaItem => _IdiomaItem.Id.Equals(pId, StringComparison.Ordinal));
            }
        }

        public List<Idioma> l_Idiomas;
        /// <summary>
        /// Selects the language for Add, Existe and Get. When empty, they do nothing and GetAll
        /// returns null.
        /// </summary>
        public string IdiomaActual = "";

        public Idiomas(string pIdiomaActual)
        {
            IdiomaActual = pIdiomaActual;
            l_Idiomas = new List<Idioma>();
        }

        public void AddIdioma(String pIdioma)
        {
            l_Idiomas.Add(new Idioma(pIdioma));
        }

        public void Add(String pId, String pValor)
        {
            if (IdiomaActual != "")
            {
                try
                {
                    // If IdiomaActual was never registered, index is -1. The indexer then throws
                    // and the pair is dropped without notice.
                    int index = Buscar(IdiomaActual);
                    l_Idiomas[index].l_IdiomaItem.Add(new Idioma.IdiomaItem(pId, pValor));
                }
                catch (Exception) { }
            }
        }

        public int Buscar(string pCodigo)
        {
            return l_Idiomas.FindIndex(_Idioma => _Idioma.Codigo.Equals(pCodigo, StringComparison.Ordinal));
        }

        public string GetIdioma()
        {
            return IdiomaActual;
        }

        public bool Existe(string pId)
        {
            if(IdiomaActual != "")
            {
                try
                {
                    int pIndex = l_Idiomas[Buscar(IdiomaActual)].Buscar(pId);
                    if (pIndex == -1)
                        return false;
                    return true;
                }
                catch (Exception){ }
            }
            return false;
        }

        public String Get(String pId)
        {
            if (IdiomaActual != "")
            {
                try
                {
                    int index = Buscar(IdiomaActual);
                    // An unknown id gives i = -1. The resulting out-of-range exception is caught
                    // and becomes the "" below.
                    int i = l_Idiomas[index].Buscar(pId);

                    return l_Idiomas[index].l_IdiomaItem[i].Valor;
                }
                catch (Exception) { }
            }

            return "";
        }

        public void Add(String[,] pIdValor)
        {
            if (IdiomaActual != "")
            {
                try
                {
                    int index = Buscar(IdiomaActual);

                    // Each row is one pair, with column 0 the id and column 1 the value. A row
                    // that throws ends the loop, but earlier rows stay added.
                    for (int i = 0; i < pIdValor.GetLength(0); i++)
                    {
                        l_Idiomas[index].l_IdiomaItem.Add(new Idioma.IdiomaItem(pIdValor[i, 0], pIdValor[i, 1]));
                    }
                }
                catch (Exception) { }
            }
        }

        public String[] GetAll()
        {
            if (IdiomaActual != "")
            {
                try
                {
                    // Lists the codes of all registered languages, not only the current one. The
                    // current-language check only decides whether anything is returned.
                    String[] sCodigos = new String[l_Idiomas.Count];

                    for (int i = 0; i < l_Idiomas.Count; i++)
                    {
                        sCodigos[i] = l_Idiomas[i].Codigo;
                    }

                    return sCodigos;
                }
                catch (Exception) { }
            }
            return null;
        }
    }
}
