using System;
using System.Diagnostics;

namespace GoMaster
{
    /// <summary>
    /// Funciones de utilidades
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// ¿Es una letra?
        /// </summary>
        /// <param name="car"></param>
        /// <returns></returns>
        public static bool EsLetra(char car)
        {
            if (car >= 'A' && car <= 'Z') return true;
            else return false;
        }



        public static string StrNivel(int nivel)
        {
            if (nivel < 1 || nivel > 49) return "Error";

            if (nivel < 41) return (41 - nivel).ToString() + " kyu";
            else return (nivel - 40).ToString() + " dan";
        }

        public static string StrNivelCorto(int nivel)
        {
            if (nivel < 1 || nivel > 49) return "Error";

            if (nivel < 41) return (41 - nivel).ToString() + "k";
            else return (nivel - 40).ToString() + "d";
        }

        static DateTime CalculoTiempoProcesoIni1;
        static DateTime CalculoTiempoProcesoIni2;

        static DateTime[] CalculoTiempoProcesoIni = new DateTime[10];
        static String[] Mensajes = new String[10];

        //Mostrar mensaje en la consola de Visual Studio
        public static void MostrarMensajeConsolaDebug(String mensaje)
        {
            #if (DEBUG)
                        Debug.WriteLine(mensaje);
            #endif

        }

        public static void IniciarCalculoTiempoProceso1()
        {            
            CalculoTiempoProcesoIni1 = DateTime.Now;            
        }

        public static void IniciarCalculoTiempoProceso2()
        {
            CalculoTiempoProcesoIni2 = DateTime.Now;
        }

        public static void MostrarTiempoProceso1(string mensaje = "Tiempo Proceso 1: ")
        {
            TimeSpan tiempoProceso;

            tiempoProceso = DateTime.Now - CalculoTiempoProcesoIni1;
            
            #if (DEBUG)
                    Debug.WriteLine(mensaje + tiempoProceso.TotalMilliseconds.ToString("F0") + " ms");
            #endif
        }

        public static void MostrarTiempoProceso2(string mensaje = "Tiempo Proceso 2: ")
        {
            TimeSpan tiempoProceso;

            tiempoProceso = DateTime.Now - CalculoTiempoProcesoIni2;

            #if (DEBUG)
                    Debug.WriteLine(mensaje + tiempoProceso.TotalMilliseconds.ToString("F0") + " ms");
            #endif
        }


        public static void IniciarCalculoTiempoProceso(string mensaje)
        {
#if (DEBUG)
            for (int i = 0; i < 10; i++)
            {
                if (Mensajes[i] == null)
                {
                    CalculoTiempoProcesoIni[i] = DateTime.Now;
                    Mensajes[i] = mensaje;
                    break;
                }                
            }
#endif
        }

        public static void MostrarTiempoProceso(string mensaje)
        {
#if (DEBUG)
            TimeSpan tiempoProceso;
            Boolean mostrado = false;
            for (int i = 0; i < 10; i++)
            {
                if (mensaje.Equals(Mensajes[i]))
                {
                    tiempoProceso = DateTime.Now - CalculoTiempoProcesoIni[i];

                    Debug.WriteLine(mensaje + tiempoProceso.TotalMilliseconds.ToString("F0") + " ms");

                    Mensajes[i] = null;
                    mostrado = true;

                    break;
                }                
            }
            if(!mostrado)
            {
                MostrarMensajeConsolaDebug("---- ERROR No encontrado  "+ mensaje);
            }
#endif

        }
    }
}
