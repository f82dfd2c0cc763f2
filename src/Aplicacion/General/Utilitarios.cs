using System.Collections.Generic;
using System.Linq;
using Aplicacion.General.Models;

namespace Aplicacion.General
{
    /// <summary>
    /// Metodos de apoyo del area General
    /// </summary>
    public class Utilitarios
    {
        /// <summary>
        /// Arma el arbol del menu: las opciones del padre indicado (0 = raiz), cada una con sus hijas
        /// </summary>
        public List<Menu> generarMenu(List<Menu> items, int padre)
        {
            // Each level rescans the whole list. Every item has one padre, so recursion started
            // from 0 always ends.
            var menu = items.Where(x => x.padre == padre).OrderBy(x => x.orden).ToList();
            menu.ForEach(x => x.hijos = generarMenu(items, x.id));
            return menu;
        }
    }
}
