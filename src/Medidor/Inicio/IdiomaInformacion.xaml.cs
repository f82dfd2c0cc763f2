/*
 * Lets the user pick the interface language from the list Textos provides; on a change, it saves
 * the choice and replaces the start screen with a new one in that language.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using Librerias.Clases;
using Aplicacion.Recursos;

namespace Aplicacion
{
  /// <summary>
  /// Lógica de interacción para IdiomaInformacion.xaml
  /// </summary>
  public partial class IdiomaInformacion : Window
  {
    Inicio pantalla_Inicio;
    public Textos Textos;

    public IdiomaInformacion(Inicio pPantalla)
    {
      InitializeComponent();

      Owner = pPantalla;
      pantalla_Inicio = pPantalla;

      Textos = pPantalla.Textos;

      foreach(string s in Textos.Idiomas.GetAll())
        cb_Idioma.Items.Add(s);

      cb_Idioma.Text = Textos.Idiomas.IdiomaActual;
    }

    private void btn_Actualizar_Click(object sender, RoutedEventArgs e)
    {
      // On a new, non-empty choice, a fresh Inicio is built, made MainWindow and shown before the
      // old one is closed. Window_Closing depends on that MainWindow change.
      if(cb_Idioma.Text != "" && cb_Idioma.Text != Textos.Idiomas.GetIdioma())
      {
        Configuracion.SetAplicacionIdioma(cb_Idioma.Text);
        Textos = new Textos(cb_Idioma.Text);

        Inicio new_inicio = new Inicio(cb_Idioma.Text);
        Application.Current.MainWindow = new_inicio;
        new_inicio.Show();
        pantalla_Inicio.Close();
      }

      Close();
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
      // Inicio hid itself before opening this dialog; it is shown again only while it is still
      // MainWindow, that is, when no new start screen replaced it.
      if(Application.Current.MainWindow == pantalla_Inicio)
        pantalla_Inicio.Visibility = Visibility.Visible;
    }

    private void Label_Loaded(object sender, RoutedEventArgs e)
    {
      Eventos.Label_Idioma(sender, e, Textos.Idiomas);
    }

    private void Button_Loaded(object sender, EventArgs e)
    {
      Eventos.Button_Idioma(sender, e, Textos.Idiomas);
    }

    private void Expander_Loaded(object sender, RoutedEventArgs e)
    {
      Eventos.Expander_Idioma(sender, e, Textos.Idiomas);
    }
  }
}
