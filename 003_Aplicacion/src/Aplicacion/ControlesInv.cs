// Espacio de nombres que importan ConsultaCabecera y CobroFacturas; no se usa nada de el
namespace ControlesInv { }
