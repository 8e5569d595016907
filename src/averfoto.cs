/*
 * Shows the photo file named in pub.qualfoto rotated by 90 degrees. Tapping the top text uploads
 * that file over FTP unless the selected visit is marked "X". Any failure is reported in an alert.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Net;

namespace QuavoNia
{
    [Activity(Label = "Ver Foto", ScreenOrientation = ScreenOrientation.Portrait)]
    public class averfoto : Activity
    {
        private TextView texportar;
        private ImageView foto;
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.visualizafoto);
            texportar = FindViewById<TextView>(Resource.Id.tvsair);
            texportar.Click += (s, e) => {
                this.EnviarFoto();
            };
            foto = FindViewById<ImageView>(Resource.Id.foto);
            // With an empty path nothing is decoded and the image view stays blank.
            if (pub.qualfoto.Trim()!="")
            {
                Android.Graphics.Bitmap mimagem = BitmapFactory.DecodeFile(pub.qualfoto);
                mimagem = pub.Rotacionar(mimagem, 90);
                foto.SetImageBitmap(mimagem);
            }
        }
        private void EnviarFoto()
        {
            try
            {
                // A visit whose feita is "X" returns without uploading or showing a message.
                if(bdados.LerVisita(pub.visitasel).feita == "X") { GC.Collect(); return; }
                GC.Collect();
                // Visit 42 with photo index 3 gives "foto_000042_03.png".
                string foto = "foto_" + pub.visitasel.ToString("000000") + "_" + pub.idfoto.ToString("00") + ".png";
                string destino = pub.configura.servidor;
                destino = destino.Replace("www", "ftp://ftp");
                destino = destino + "/" + foto;
                WebClient cliente = new WebClient();
                cliente.Credentials = new NetworkCredential("<FTP_USER>", "<FTP_PASSWORD>");
                cliente.UploadFile(destino, "STOR", pub.qualfoto);
                cliente.Dispose();
                GC.Collect();
            }
            catch (Exception erro)
            {
                pub.Alerta(this, erro.Message);
            }
        }
    }
}
