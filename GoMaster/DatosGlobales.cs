using Xamarin.Forms;  //Para Color
using GoMaster.Idiomas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GoMaster
{
    /// <summary>
    /// Holds the settings and state shared by the app: collections, the current collection and
    /// problem, and the lists of marked and reported problems.
    /// </summary>
    public class DatosGlobales
    {
        public Settings settings;
        public double width;
        public double height;
        public List<Coleccion> Colecciones;
        Coleccion ColeccionActual;
        public Resolucion ResolucionProblemaActual; // Resolución cargada actualmente
        public List<Resolucion> ResolucionesMarcados; // Lista de Resolucion donde estan los problemas marcados por el usuario
        public List<Resolucion> ResolucionesBugs; // Lista de Resolucion donde estan los problemas marcados como bugs por el usuario

        public int NumProblemasFalladosSesion;  // Contador del número de problemas fallados en esta sesión
        public int NumProblemasResueltosSesion; // Contador del número de veces problemas resueltos en esta sesión

        /// <summary>
        /// Setting the id saves it in settings and refreshes the cached ColeccionActual, so the two
        /// never drift apart.
        /// </summary>
        public int IdColeccionActual
        {
            set
            {
                settings.IdColeccionActual = value;
                ActualizarColeccionActual();
            }
            get
            {
                return settings.IdColeccionActual;
            }
        }
        public int IdProblemaActual
        {
            set
            {
                settings.IdProblemaActual = value;
            }
            get
            {
                return settings.IdProblemaActual;
            }
        }
        /// <summary>
        /// Throws if no collection matches IdColeccionActual, since ColeccionActual is then null.
        /// </summary>
        public int ColActualNumProblemaIni
        {
            get
            {
                return ColeccionActual.NumProblemaIni;
            }
        }
        public int ColActualNumProblemaFin
        {
            get
            {
                return ColeccionActual.NumProblemaFin;
            }
        }
        public List<int> ListaIdsColecciones
        {
            get
            {
                return Colecciones.Select(x => x.Id).ToList();
            }
        }
        public bool EsColecEspecial  // Para saber si esta en una colección de Marcados o Bugs
        {
            get
            {
                // Ids 950 and 951 are the marked lists and 960 and 961 the reported ones; the
                // static helpers below must stay in step with these properties.
                return (IdColeccionActual == Constants.IdColeccion.PROB_MARCADOS_01 || IdColeccionActual == Constants.IdColeccion.PROB_MARCADOS_02 || IdColeccionActual == Constants.IdColeccion.PROB_MARC_BUG_01 || IdColeccionActual == Constants.IdColeccion.PROB_MARC_BUG_02);
            }
        }
        public bool EsColecMarcados
        {
            get
            {
                return (IdColeccionActual == Constants.IdColeccion.PROB_MARCADOS_01 || IdColeccionActual == Constants.IdColeccion.PROB_MARCADOS_02);
            }
        }
        public bool EsColecBugs
        {
            get
            {
                return (IdColeccionActual == Constants.IdColeccion.PROB_MARC_BUG_01 || IdColeccionActual == Constants.IdColeccion.PROB_MARC_BUG_02);
            }
        }
        public static bool EsColeccionEspecial(int idColeccion)
        {
            return (idColeccion == Constants.IdColeccion.PROB_MARCADOS_01 || idColeccion == Constants.IdColeccion.PROB_MARCADOS_02 || idColeccion == Constants.IdColeccion.PROB_MARC_BUG_01 || idColeccion == Constants.IdColeccion.PROB_MARC_BUG_02);
        }
        public static bool EsColeccionMarcados(int idColeccion)
        {
            return (idColeccion == Constants.IdColeccion.PROB_MARCADOS_01 || idColeccion == Constants.IdColeccion.PROB_MARCADOS_02);
        }
        public static bool EsColeccionBugs(int idColeccion)
        {
            return (idColeccion == Constants.IdColeccion.PROB_MARC_BUG_01 || idColeccion == Constants.IdColeccion.PROB_MARC_BUG_02);
        }


        /// <summary>
        /// The key is collection id × 10000 + problem number, e.g. collection 21, problem 37 gives
        /// 210037; it assumes problem numbers stay below 10000.
        /// </summary>
        int UltimoProblemaResuelto = -1;  //Almacena el último problema resuelto registrado para no duplicar registro en caso de varios aciertos consecutivos

        public DatosGlobales()
        {
            settings = new Settings();
            // Setting the id here runs ActualizarColeccionActual while Colecciones is still null;
            // the null check there allows it, and the call at the end of the constructor does the
            // lookup.
            IdColeccionActual = Constants.IdColeccion.COLECCION_POR_DEFECTO;  // La colección 21 es la Life and Death Easy I
            IdProblemaActual = 1;    // Comenzamos desde el problema número 1
            Colecciones = new List<Coleccion>();
            RellenarListaColecciones();
            ActualizarColeccionActual();
        }
        public void PonerProblemaPorDefecto()
        {
            IdColeccionActual = Constants.IdColeccion.COLECCION_POR_DEFECTO;  // La colección 21 es la Life and Death Easy I
            IdProblemaActual = 1;    // Comenzamos desde el problema número 1
        }
        public void RellenarListaColecciones()
        {
            string DescripcionTutorial = "A brief introduction to the rules of Go";

            // Only the tutorial description is translated; comparing the upper-cased language name
            // makes the check case-insensitive.
            if (Textos.IdiomaActual.ToUpper() == "ESPAÑOL")
                DescripcionTutorial = "Una breve introducción a las reglas del Go";

            Coleccion coleccionT01 = new Coleccion
            {
                Id = Constants.IdColeccion.TUTORIAL_01,
                Nombre = "Turorial (BETA)",
                Descripcion = DescripcionTutorial,
                Nivel = 11,
                Bloqueada = false,
                Carpeta = "ProblemasTU01",
                PrefijoFicheros = "tutorial",
                NumCifras = 3,
                NumProblemaIni = 1,
                NumProblemaFin = 89,
                IconoImagen = "sushi.png",
                ColorFondo = Color.BurlyWood
            };
            // Several collections share one folder and are told apart by their number ranges, e.g.
            // 21 covers 1..100 and 22 covers 101..200 of ProblemasCC01.
            this.Colecciones.Add(coleccionT01);

            Coleccion colC01 = new Coleccion
            {
                Id = Constants.IdColeccion.C_C_01_EASY_01, // [21..29]
                Nombre = "Life and Death Easy I",
                Descripcion = "Life and Death, Easy I",
                Nivel = 11,
                Bloqueada = false,
                Carpeta = "ProblemasCC01",
                PrefijoFicheros = "prob",
                NumCifras = 4,
                NumProblemaIni = 1,
                NumProblemaFin = 100,
                IconoImagen = "fuji64.png",
                ColorFondo = Color.BurlyWood
            };
            this.Colecciones.Add(colC01);
            Coleccion colC02 = new Coleccion
            {
                Id = Constants.IdColeccion.C_C_01_EASY_02, // [21..29]
                Nombre = "Life and Death Easy II",
                Descripcion = "Life and Death, Easy II",
                Nivel = 16,
                Bloqueada = false,
                Carpeta = "ProblemasCC01",
                PrefijoFicheros = "prob",
                NumCifras = 4,
                NumProblemaIni = 101,
                NumProblemaFin = 200,
                IconoImagen = "fuji64.png",
                ColorFondo = Color.BurlyWood
            };
            this.Colecciones.Add(colC02);
            Coleccion colC03 = new Coleccion
            {
                Id = Constants.IdColeccion.C_C_02_MEDIUM_01,  // [21..29]
                Nombre = "Life and Death Medium I",
                Descripcion = "Life and Death, Medium I",
                Nivel = 26,
                Bloqueada = false,
                Carpeta = "ProblemasCC02",
                PrefijoFicheros = "prob",
                NumCifras = 4,
                NumProblemaIni = 1,
                NumProblemaFin = 100,
                IconoImagen = "japan.png",
                ColorFondo = Color.RosyBrown
            };
            this.Colecciones.Add(colC03);
            Coleccion colC04 = new Coleccion
            {
                Id = Constants.IdColeccion.C_C_02_MEDIUM_02,  // [21..29]
                Nombre = "Life and Death Medium II",
                Descripcion = "Life and Death, Medium II",
                Nivel = 29,
                Bloqueada = false,
                Carpeta = "ProblemasCC02",
                PrefijoFicheros = "prob",
                NumCifras = 4,
                NumProblemaIni = 101,
                NumProblemaFin = 200,
                IconoImagen = "japan.png",
                ColorFondo = Color.RosyBrown
            };
            this.Colecciones.Add(colC04);
            Coleccion colC05 = new Coleccion
            {
                Id = Constants.IdColeccion.C_C_03_HARD_01,   // [31..39]
                Nombre = "Life and Death Hard I",
                Descripcion = "Life and Death, Hard I",
                Nivel = 41,
                Bloqueada = false,
                Carpeta = "ProblemasCC03",
                PrefijoFicheros = "prob",
                NumCifras = 4,
                NumProblemaIni = 1,
                NumProblemaFin = 100,
                IconoImagen = "katana.png",
                ColorFondo = Color.Tan
            };
            this.Colecciones.Add(colC05);
            Coleccion colC06 = new Coleccion
            {
                Id = Constants.IdColeccion.C_C_03_HARD_02,   // [31..39]
                Nombre = "Life and Death Hard II",
                Descripcion = "Life and Death, Hard II",
                Nivel = 41,
                Bloqueada = false,
                Carpeta = "ProblemasCC03",
                PrefijoFicheros = "prob",
                NumCifras = 4,
                NumProblemaIni = 101,
                NumProblemaFin = 200,
                IconoImagen = "katana.png",
                ColorFondo = Color.Tan
            };
            this.Colecciones.Add(colC06);

            //Estas dos no son colecciones propiamente dichas, es una lista de problemas marcados por el usuario
            Coleccion colC50 = new Coleccion
            {
                Id = Constants.IdColeccion.PROB_MARCADOS_01, // [950-951]
                Nombre = "Marked I",
                Descripcion = "Marked problems I",
                Nivel = 11,
                Bloqueada = false,
                Carpeta = "ProblemasCC03",
                PrefijoFicheros = "prob",
                NumCifras = 4,
                NumProblemaIni = 1,
                NumProblemaFin = 2,
                IconoImagen = "bookmark.png",
                ColorFondo = Color.DarkSeaGreen
            };
            this.Colecciones.Add(colC50);


            Coleccion colC60 = new Coleccion
            {
                Id = Constants.IdColeccion.PROB_MARC_BUG_01, // [960-961]
                Nombre = "Bugs I",
                Descripcion = "Problems Marked As Error I",
                Nivel = 11,
                Bloqueada = false,
                Carpeta = "ProblemasCC03",
                PrefijoFicheros = "prob",
                NumCifras = 4,
                NumProblemaIni = 1,
                NumProblemaFin = 2,
                IconoImagen = "bugB64.png",
                ColorFondo = Color.DarkSalmon
            };
            this.Colecciones.Add(colC60);
        }
        /// <summary>
        /// The list is searched only when nothing is cached yet or the cached id differs, so
        /// repeated calls cost little.
        /// </summary>
        void ActualizarColeccionActual()
        {
            if (Colecciones != null)  //Aquí se estaba llamando antes de cargar la lista
            {
                if ((Colecciones.Count() > 0) & ((ColeccionActual == null) || (!ColeccionActual.Id.Equals(IdColeccionActual))))
                {
                    // An id below 1 is raised to 1; when no collection has the id, ColeccionActual
                    // becomes null.
                    if (IdColeccionActual < 1)
                        IdColeccionActual = 1;
                    ColeccionActual = Colecciones.Where(x => x.Id.Equals(IdColeccionActual)).FirstOrDefault();
                }
            }
        }
        public string GetRutaCompletaFichero(int numProblema = 0)
        {
            ActualizarColeccionActual();

            //Si es una colección especial
            if (EsColecEspecial)
            {
                // In a special list the file comes from the collection and number stored in the
                // current Resolucion, not from the special collection itself.
                Coleccion ColAux = Colecciones.Where(x => x.Id.Equals(ResolucionProblemaActual.IdColeccion)).FirstOrDefault();
                // The number is zero-padded to NumCifras, e.g. NumCifras 4 and problem 7 give
                // "prob0007.sgf"; more digits than NumCifras makes Substring throw.
                return ColAux.Carpeta + "." + ColAux.PrefijoFicheros + "0000".Substring(0, ColAux.NumCifras - ResolucionProblemaActual.IdProblema.ToString().Length) + ResolucionProblemaActual.IdProblema.ToString() + ".sgf";
            }

            //Si no es una coleccion especial ponemos el Problema correspondiente

            if (numProblema >= ColeccionActual.NumProblemaIni)  //Si pide un número de problema válido le ponemos directamente
            {
                // A number above the end is capped at NumProblemaFin instead of failing.
                if (numProblema > ColeccionActual.NumProblemaFin)
                    IdProblemaActual = ColeccionActual.NumProblemaFin;
                else
                    IdProblemaActual = numProblema;

            }
            else   //Si no comprueba que el problema era mayor que el límite y le pone el máximo o menor que el mínimo y le pone el mímínimo
            {
                if (IdProblemaActual > ColeccionActual.NumProblemaFin)
                    IdProblemaActual = ColeccionActual.NumProblemaFin;
                if (IdProblemaActual < ColeccionActual.NumProblemaIni)
                    IdProblemaActual = ColeccionActual.NumProblemaIni;
            }


            // The path is dot-separated, e.g. "ProblemasCC01.prob0123.sgf".
            return ColeccionActual.Carpeta + "." + ColeccionActual.PrefijoFicheros + "0000".Substring(0, ColeccionActual.NumCifras - IdProblemaActual.ToString().Length) + IdProblemaActual.ToString() + ".sgf";

        }

        /// <summary>
        /// Registra en el fichero de propiedades el número de problema 
        /// actual o último problema resuelto en la colección actual
        /// </summary>
        /// <param name="idProblema">Número de problema resuelto</param>
        public void RegistrarProblemaResuelto1a(int idProblema)
        {
            // Several successes in a row on the same problem count only once; solving another
            // problem and coming back counts again.
            if (this.UltimoProblemaResuelto != (IdColeccionActual * 10000 + idProblema))  //evitar cuenta doble cuando hay varios aciertos seguidos
            {
                IdProblemaActual = idProblema;
                this.UltimoProblemaResuelto = IdColeccionActual * 10000 + idProblema;
                settings.Resueltos1a++;
                EditarSettings();
            }
        }

        public void RegistrarProblemaResuelto2a(int idProblema)
        {
            if (this.UltimoProblemaResuelto != (IdColeccionActual * 10000 + idProblema))  //evitar cuenta doble cuando hay varios aciertos seguidos
            {
                IdProblemaActual = idProblema;
                this.UltimoProblemaResuelto = IdColeccionActual * 10000 + idProblema;
                settings.Resueltos2a++;
                EditarSettings();
            }
        }

        public void RegistrarIdProblemaActual(int idProblema)
        {
            IdProblemaActual = idProblema;
        }

        public int GetNumProblemasColeccionActual()
        {
            // Falls back to 10 when no collection is loaded.
            int numCol = 10;  //En caso de que no se hay colección o no se carguen bien las colecciones
            if (ColeccionActual != null)
                numCol = ColeccionActual.NumProblemas;
            return numCol;
        }
        public void EditarSettings()
        {
            // In a special list, settings must store the 1-based place in the list rather than the
            // real problem number, so a later load through GetResolucionEspecial finds the same
            // entry.
            if (EsColecEspecial)  // Si la colección es especial añadimos como IdProblemaActual la posición en la lista
                // Para cuando se use este problema para ser inicializado coincida con la operativa normal
            {
                int idAux = this.IdProblemaActual; // Nos guardamos el valor actual para no modificarlo sin sentido
                if (this.ResolucionProblemaActual != null)
                {
                    this.IdProblemaActual = GetPosicionListaResolucionEsp() + 1; // Devuelve la posición en la lista que ocupa el problema en cuestión
                    settings.Edit();
                    // The real problem number is put back after saving so the in-memory state is
                    // unchanged.
                    this.IdProblemaActual = idAux;
                }
                else
                    settings.Edit();
            }
            else
                settings.Edit();
        }

        public int GetPosicionListaResolucionEsp()
        {
            // Devuelve la posición que ocupa la resolución ResolucionProblemaActual de la lista ResolucionesMarcados o ResolucionesBugs
            // en caso de Colección especial, y -1 en caso contrario o si no se encuentra
            if (EsColecEspecial)
            {
                if (this.ResolucionProblemaActual != null) // Resolución cargada actualmente
                {
                    List<Resolucion> ListaResolAux;
                    if (EsColecMarcados)
                        ListaResolAux = ResolucionesMarcados;
                    else //(EsColecBugs)
                        ListaResolAux = ResolucionesBugs;
                    // This also sets the special collection's end to the list length, which
                    // EsUltimoProblema relies on.
                    ColeccionActual.NumProblemaFin = ListaResolAux.Count;  // Nº de problemas en esta opcion de juego

                    //Para guardar el problema en la posición correcta al resolver
                    int pos = -1;
                    // If an entry appears twice, the last match wins.
                    for (int i = 0; i < ListaResolAux.Count; i++)
                    {
                        if ((ListaResolAux[i].IdProblema == this.ResolucionProblemaActual.IdProblema) && (ListaResolAux[i].IdColeccion == this.ResolucionProblemaActual.IdColeccion))
                            pos = i;
                    }
                    return pos;
                }
                else
                    return -1;
            }
            return -1;
        }
        public Resolucion GetResolucionEspecial() // Devuelve Resolución del problema que toque en caso de opción especial o nulo si no lo es
        {
            if (EsColecEspecial)
            {
                List<Resolucion> ListaResolAux;
                if (this.ResolucionProblemaActual != null) // Resolución cargada actualmente
                {
                    if (EsColecMarcados)
                        ListaResolAux = ResolucionesMarcados;
                    else //(EsColecBugs)
                        ListaResolAux = ResolucionesBugs;


                    int pos = -1;
                    for (int i = 0; i < ListaResolAux.Count; i++)
                    {
                        if ((ListaResolAux[i].IdProblema == this.ResolucionProblemaActual.IdProblema) && (ListaResolAux[i].IdColeccion == this.ResolucionProblemaActual.IdColeccion))
                            pos = i;
                    }

                    // An empty list returns null; a problem not found (pos -1) falls back to the
                    // first entry.
                    if (ListaResolAux.Count == 0)
                        return null;
                    else
                    {
                        if (pos > 0) // el problema actual no es el primero
                            return ListaResolAux[pos];
                        else // esta en la primera posición
                            return ListaResolAux[0];
                    }
                }
                else // this.ResolucionProblemaActual ==null
                {
                    if (EsColecMarcados)
                        ListaResolAux = ResolucionesMarcados;
                    else //(EsColecBugs)
                        ListaResolAux = ResolucionesBugs;


                    if (ListaResolAux.Count < 1) // si la lista está vacía salimos
                        return null;

                    // IdProblemaActual is 1-based here; an out-of-range value falls back to the
                    // first entry.
                    if (((IdProblemaActual - 1) < ListaResolAux.Count) && IdProblemaActual > 0) //proque IdProblemaActual ó IdProblema, empieza por 1
                        return ListaResolAux[IdProblemaActual - 1];
                    else // esta en la primera posición
                        return ListaResolAux[0];
                }
            }
            return null; // No es colección especial
        }
        public bool EsPrimerProblema()
        {
            if (EsColecEspecial)
            {

                return (GetPosicionListaResolucionEsp() == 0);
            }
            else
                return (IdProblemaActual == ColActualNumProblemaIni);
        }
        public bool EsUltimoProblema()
        {
            if (EsColecEspecial)
            {
                // Positions are 0-based, so the last one is NumProblemaFin − 1, as set by
                // GetPosicionListaResolucionEsp.
                return (GetPosicionListaResolucionEsp() == (ColActualNumProblemaFin - 1));
            }
            else
                return (IdProblemaActual == ColActualNumProblemaFin);
        }
    }
}
