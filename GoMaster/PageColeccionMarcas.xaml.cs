/*
 * Shows the problems of the current collection as a list of cards, with the collection's name,
 * level, problem count and solved percentage. The constructor builds the cards once from the
 * stored resolutions, and OnAppearing refreshes those same cards in place each time the page shows
 * again. Special collections gather resolutions from several collections and number their cards by
 * position, while normal collections get one card per problem number. Tapping a card stores its
 * resolution and number in the shared DatosGlobales and opens the board page. The settings button
 * can delete all results of a normal collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GoMaster.Idiomas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GoMaster
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageColeccionMarcas : ContentPage
	{
		/// <summary>
		/// Built once and bound to ListaProblemas; later refreshes change its items rather than
		/// replace it, so the binding stays valid.
		/// </summary>
		readonly ObservableCollection<ProblemaViewModel> ocProblemas = new ObservableCollection<ProblemaViewModel>();
		public ObservableCollection<ProblemaViewModel> OCproblemas => ocProblemas;
		/// <summary>
		/// Shared app state: the current collection and problem ids, the collection list and the
		/// resolution handed to the board page.
		/// </summary>
		DatosGlobales datosGlobales;
		Coleccion coleccion;

		public PageColeccionMarcas(DatosGlobales datGlobales)
		{
			datosGlobales = datGlobales;
			// InitializeComponent must run first, because InicializarDatos writes to the list and
			// labels it creates.
			InitializeComponent();
			InicializarDatos();
    }
		/// <summary>
		/// The button handlers are added here, so a second call to this method adds them a second
		/// time.
		/// </summary>
		public void InicializarDatos()
		{
      coleccion = datosGlobales.Colecciones.Where(x => x.Id.Equals(datosGlobales.IdColeccionActual)).FirstOrDefault();
      // A problem number from another collection is moved to this collection's first problem.
      if (datosGlobales.IdProblemaActual < coleccion.NumProblemaIni ||
      datosGlobales.IdProblemaActual > coleccion.NumProblemaFin)
      {
        datosGlobales.IdProblemaActual = coleccion.NumProblemaIni;
      }
			ListaProblemas.ItemsSource = OCproblemas;
      int numProblemasBien=0;
			List<Resolucion> listaResols;
			// In a special collection the cards are numbered 1, 2, 3… in list order, and the real
			// problem and collection ids are kept on each card for lookups.
			if (EsColeccionEspecial())
			{
					var _listaIdsColecciones = datosGlobales.ListaIdsColecciones;
					// Only resolutions whose collection id is in ListaIdsColecciones become cards.
					listaResols = App.DAUtil_Resolucion.GetResolucionesFromColeccionOrMarkeds(datosGlobales.IdColeccionActual).Where(x => _listaIdsColecciones.Contains(x.IdColeccion)).ToList();
					int i = 0;
					foreach (Resolucion res in listaResols)
					{
						i++;
						Problema p = new Problema() { IdProblema = res.IdProblema, IdColeccion = res.IdColeccion, Resolucion = res };
						ProblemaViewModel pvm = new ProblemaViewModel()
						{ IdProblema = i, IdProblemaReal = p.IdProblema, IdColeccionReal = res.IdColeccion, 
							ImagenMarcado = p.Resolucion.ImagenMarcado, ImagenResolucion = p.Resolucion.ImagenResolucion,
							Intentos = p.Resolucion.Intentos, SIdProblema = p.SIdProblema, StrFecha=p.Resolucion.StrFecha,
							StrTiempoResolucion = p.Resolucion.StrTiempoResolucion };
						ocProblemas.Add(pvm);
					}
			}
			else
			{
        listaResols = App.DAUtil_Resolucion.GetResolucionesFromColeccion(coleccion.Id);
				// One card per problem number from NumProblemaIni to NumProblemaFin, so the card's
				// IdProblema is the real problem number.
				for (int i = coleccion.NumProblemaIni; i <= coleccion.NumProblemaFin; i++)
        {
	        var res = listaResols.Where(x => x.IdProblema == i).FirstOrDefault();
	        Problema p;
	        if (res != null)
	        {
							p = new Problema() { IdProblema = i, IdColeccion = datosGlobales.IdColeccionActual, Resolucion = res };
	        }
	        else
	        {
		        // A problem with no stored result gets a blank noIntentado resolution that is not
		        // saved, so the card still appears with zero attempts.
		        p = new Problema()
		        {
			        IdProblema = i, IdColeccion = datosGlobales.IdColeccionActual,
							Resolucion = new Resolucion()
							{
								Intentos = 0, IdColeccion = datosGlobales.IdColeccionActual, IdProblema = i,
								ResolucionEnum = (int)Constants.Resolucion.noIntentado
							}
		        };
	        }
	        ProblemaViewModel pvm = new ProblemaViewModel()
	        {
		        IdProblema = p.IdProblema, ImagenMarcado = p.Resolucion.ImagenMarcado,
		        ImagenResolucion = p.Resolucion.ImagenResolucion,
		        Intentos = p.Resolucion.Intentos, SIdProblema = p.SIdProblema, StrFecha=p.Resolucion.StrFecha,
						StrTiempoResolucion = p.Resolucion.StrTiempoResolucion
	        };
	        ocProblemas.Add(pvm);
        }
			}
			// Only resolutions stored under this collection's id are counted, and both resuelto1a
			// and resuelto2a count as solved.
			numProblemasBien = listaResols.Where(x => x.IdColeccion.Equals(coleccion.Id)).Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a) || x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a)).Count();
			int porcenResueltos;
			if (coleccion.NumProblemas > 0)
			{
        // Integer division truncates: 7 solved of 20 gives 35, and 1 of 3 gives 33.
        porcenResueltos = 100 * numProblemasBien / coleccion.NumProblemas;
			}
			else
			{				
        porcenResueltos = 0;
			}
			labTitColeccion.Text = coleccion.Nombre;
			labNivelColeccion.Text = Utils.StrNivelCorto(coleccion.Nivel);
			labPorcentajeResueltos.Text = porcenResueltos.ToString() + "%";
			labNumProblemas.Text = coleccion.NumProblemas.ToString() + "p.";
			// The bar's width is the solved fraction of its layout, e.g. 35% gives 0.35.
			AbsoluteLayout.SetLayoutBounds(bvBarraPorcentaje, new Rectangle(0, 0, porcenResueltos / 100f, 1f));
  		BindingContext = ListaProblemas; 
			btn_Salir.Clicked += Btn_Salir_Clicked;
			btn_Ajustes.Clicked += Btn_Ajustes_Clicked;
		}
		/// <summary>
		/// Refreshes the cards and header after returning from the board page or after a reset,
		/// reusing the cards built by InicializarDatos.
		/// </summary>
		protected override void OnAppearing()
		{
			coleccion = datosGlobales.Colecciones.Where(x => x.Id.Equals(datosGlobales.IdColeccionActual)).FirstOrDefault();
			int numProblemasBien = 0;
			int porcenResueltos = 0;
			//necesito actualizar ocProblemas:
			if (EsColeccionEspecial())
			{
				var _listaIdsColecciones = datosGlobales.ListaIdsColecciones;
				var listaResols = App.DAUtil_Resolucion.GetResolucionesFromColeccionOrMarkeds(datosGlobales.IdColeccionActual).Where(x => _listaIdsColecciones.Contains(x.IdColeccion)).ToList();
				foreach (var res in listaResols)
				{
					// A card is only rewritten when its images or attempts differ; a change only
					// to the date or time is not copied.
					if (res != null)
					{
						// The card is matched by the real problem id and collection, because positions
						// in a special collection are not stable identifiers and two collections share
						// problem numbers. A resolution listed since the cards were built has none.
						var pvmBd = ocProblemas.Where(x => x.IdProblemaReal.Equals(res.IdProblema) && x.IdColeccionReal.Equals(res.IdColeccion)).FirstOrDefault();
						//si no ha cambiado nada, no toco nada
						if(pvmBd != null && (pvmBd.ImagenResolucion!=res.ImagenResolucion || 
						   pvmBd.Intentos!=res.Intentos ||
						   pvmBd.ImagenMarcado!=res.ImagenMarcado)){
							pvmBd.ImagenMarcado = res.ImagenMarcado;
							pvmBd.ImagenResolucion = res.ImagenResolucion;
							pvmBd.Intentos = res.Intentos;
							pvmBd.StrFecha = res.StrFecha;
							pvmBd.StrTiempoResolucion = res.StrTiempoResolucion;
						}
					}
				}
				// Here the percentage is taken over the listed resolutions, not over NumProblemas:
				// 3 solved of 4 listed gives 75.
				numProblemasBien = listaResols.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a) || x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a)).Count();
				if (listaResols.Count() > 0)
				{
					porcenResueltos = 100 * numProblemasBien / listaResols.Count();
				}
				else
				{
					porcenResueltos = 0;
				}
			}
			else
			{
				var listaResols = App.DAUtil_Resolucion.GetResolucionesFromColeccion(coleccion.Id);
				for (int i = coleccion.NumProblemaIni; i <= coleccion.NumProblemaFin; i++)
				{
					// A problem with no stored resolution (e.g. after a reset) gets the same
					// placeholder as in InicializarDatos, so its card is cleared too.
					var res = listaResols.Where(x => x.IdProblema == i).FirstOrDefault() ?? new Resolucion() { Intentos = 0, IdColeccion = coleccion.Id, IdProblema = i, ResolucionEnum = (int)Constants.Resolucion.noIntentado };
					if (res != null)
					{
						// In a normal collection the card's IdProblema equals the problem number,
						// so it can be found directly.
						var pvmBd = ocProblemas.Where(x => x.IdProblema.Equals(res.IdProblema)).FirstOrDefault();
						//si no ha cambiado nada, no toco nada
						if (pvmBd.ImagenResolucion != res.ImagenResolucion ||
						   pvmBd.Intentos != res.Intentos ||
						   pvmBd.ImagenMarcado != res.ImagenMarcado)
						{
							pvmBd.ImagenMarcado = res.ImagenMarcado;
							pvmBd.ImagenResolucion = res.ImagenResolucion;
							pvmBd.Intentos = res.Intentos;
							pvmBd.StrFecha = res.StrFecha;
							pvmBd.StrTiempoResolucion = res.StrTiempoResolucion;
						}
					}
				}

				numProblemasBien = listaResols.Where(x => x.IdColeccion.Equals(coleccion.Id)).Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a) || x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a)).Count();
				// Same rule as in InicializarDatos: solved resolutions of this collection over
				// NumProblemas, truncated.
				if (coleccion.NumProblemas > 0)
				{
					porcenResueltos = 100 * numProblemasBien / coleccion.NumProblemas;
				}
				else
				{
					porcenResueltos = 0;
				}
			}
			labTitColeccion.Text = coleccion.Nombre;
			labNivelColeccion.Text = Utils.StrNivelCorto(coleccion.Nivel);
			labPorcentajeResueltos.Text = porcenResueltos.ToString() + "%";
			labNumProblemas.Text = coleccion.NumProblemas.ToString() + "p.";
			AbsoluteLayout.SetLayoutBounds(bvBarraPorcentaje, new Rectangle(0, 0, porcenResueltos / 100f, 1f));
    }
		/// <summary>
		/// Settings are saved before the modal page is closed.
		/// </summary>
		private void Btn_Salir_Clicked(object sender, EventArgs e)
		{
			datosGlobales.EditarSettings();
			Navigation.PopModalAsync();
		}
		/// <summary>
		/// The button's CommandParameter holds the card's IdProblema, which is a position in a
		/// special collection and a problem number otherwise.
		/// </summary>
		public void IrProblema(object sender, EventArgs args)
		{
			DatosConfigEtc.EvitarDobleClick(sender);
			int idProblemaTocado = int.Parse(((Button)sender).CommandParameter.ToString());
			Resolucion res = null;
			if (EsColeccionEspecial())
			{
				var pVM = ocProblemas.Where(x => x.IdProblema.Equals(idProblemaTocado)).FirstOrDefault();
				// The position is turned back into the real problem and collection ids before the
				// stored resolution is read.
				res = App.DAUtil_Resolucion.GetResolucion(pVM.IdProblemaReal, pVM.IdColeccionReal).FirstOrDefault();
			}else{
					res = App.DAUtil_Resolucion.GetResolucion(idProblemaTocado, coleccion.Id).FirstOrDefault();
			}
			// A stored noIntentado row is passed on as null, the same as a problem with no stored
			// resolution.
			if (res != null && res.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
			{
				res = null;
			}
			// The board page reads these two shared values, so they are set before it is pushed;
			// in a special collection IdProblemaActual holds the card position.
			datosGlobales.ResolucionProblemaActual = res;
			datosGlobales.IdProblemaActual = idProblemaTocado;
			// Opened as a modal page without animation.
			Navigation.PushModalAsync(new PageBoxView(datosGlobales), false);	
		}
		async void Btn_Ajustes_Clicked(object sender, EventArgs e)
		{
			DatosConfigEtc.EvitarDobleClick(sender);
			//vuelve a preguntar opciones
			if (EsColeccionEspecial())
			{
				// Special collections cannot be reset; only a notice is shown.
				await DisplayAlert(Textos.Dialogos_Exito, Textos.Dialogos_EstaColeccionNoPuedeSerReseteada, Textos.Dialogos_Vale);
			}
			else
			{
				// The sheet offers a single option besides cancel, the reset.
				string action = await DisplayActionSheet(Textos.Word_Opciones, Textos.Dialogos_Cancelar, null, Textos.Dialogos_Resetear_Coleccion);
				if (action == Textos.Dialogos_Resetear_Coleccion)
				{
					if (await DisplayAlert(Textos.Dialogos_Resetear_Coleccion, Textos.Dialogos_Se_perderan_todos_los_datos_RESETEO, Textos.Dialogos_Si, Textos.Dialogos_No))
					{
						// This removes every saved result of the collection; the cards and the
						// percentage are refreshed at once.
						App.DAUtil_Resolucion.DeleteResolucionesColeccion(coleccion.Id);
						OnAppearing();
						await DisplayAlert(Textos.Dialogos_Exito, Textos.Dialogos_Coleccion_reseteada, Textos.Dialogos_Vale);
					}
				}
				// This option deletes the collection's results and saves a result for every
				// problem number in its range, each marked as solved.
				if (action == Textos.Dialogos_Completar_Coleccion_Aleatoriamente)
				{
					if (await DisplayAlert(Textos.Dialogos_Completar_Coleccion_Aleatoriamente, Textos.Dialogos_Se_perderan_todos_los_datos_ALEATORIA, Textos.Dialogos_Si, Textos.Dialogos_No))
					{
						App.DAUtil_Resolucion.DeleteResolucionesColeccion(coleccion.Id);
						var r = new Random();
						for (int x = coleccion.NumProblemaIni; x <= coleccion.NumProblemaFin; x++)
						{
							Resolucion resol = new Resolucion()
							{
								Bloqueado = false,
								ConError = false,
								Fecha = DateTime.Now,
								IdColeccion = coleccion.Id,
								IdProblema = x,
								Intentos = 0,
								Marcado = false,
								ResolucionEnum = (int)Constants.Resolucion.resuelto1a,
								TiempoResolucion = new TimeSpan(0, 1, 3)
							};
							//siempre resuelto
							//llego a generar un valor 0-100
							if (r.Next(101) > 75)
							{
								//ahora sólo un 25% tiene algún intento 
								resol.ResolucionEnum = (int)Constants.Resolucion.resuelto2a;
								resol.Intentos = r.Next(10);
							}
							App.DAUtil_Resolucion.SaveResolucion(resol);
						}
						await DisplayAlert(Textos.Dialogos_Exito, Textos.Dialogos_Coleccion_Generada_Aleatoriamente, Textos.Dialogos_Vale);
					}
				}
			}
		}
		/// <summary>
		/// Reads the coleccion field, so it is only valid after InicializarDatos or OnAppearing has
		/// set it.
		/// </summary>
		bool EsColeccionEspecial()
		{
			return DatosGlobales.EsColeccionEspecial(coleccion.Id);
		}
	}
}
