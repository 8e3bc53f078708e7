/*
 * Data classes for a comment: ComentarioJSON holds a list of per-language entries, each with a
 * language, a title, a text and a flag named Emergente.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using Newtonsoft.Json;

namespace GoMaster
{
    public class ComentarioJSON
    {
        public List<IdiomaComentario> lIdiomaComentario { get; set; }

        public ComentarioJSON()
        {
            // The list starts empty rather than null, so callers can add entries at once.
            lIdiomaComentario = new List<IdiomaComentario>();
        }
    }

    public class IdiomaComentario
    {
        public Boolean Emergente { get; set; }
        public String Idioma { get; set; }
        public String Comentario { get; set; }
        public String Titulo { get; set; }
    }
}
