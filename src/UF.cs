/*
 * Builds a fixed list of two states, SP and RJ, with their IBGE codes and SEFAZ service names, and
 * can filter it by IBGE code. The public listaUF only forwards to the private builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace sincronizador_xml_nfe
{
    class UF
    {
        public UF()
        {

        }

        public UF(UF objUf)
        {
            this.SiglaUF = objUf.SiglaUF;
            this.CodigoUFIBGE = objUf.CodigoUFIBGE;
            this.WsSefaz = objUf.WsSefaz;
        }

        public string SiglaUF { get; set; }

        public int CodigoUFIBGE { get; set; }

        public string WsSefaz { get; set; }


        private List<UF> listaUFPrivate(int idUf, int idIBGE)
        {
            List<UF> itens = new List<UF>();

            UF objuf = new UF();
            objuf.SiglaUF = "SP";
            objuf.CodigoUFIBGE = 35;
            objuf.WsSefaz = "SP";
            itens.Add(objuf);


            UF objRj = new UF();
            objRj.SiglaUF = "RJ";
            objRj.CodigoUFIBGE = 33;
            objRj.WsSefaz = "SVRS";
            itens.Add(objRj);


            // Zero means no filter. For example, listaUF(0, 0) returns both entries, listaUF(0,
            // 33) returns only RJ, and a code such as 99 returns an empty list.
            if (idIBGE != 0)
            {
                itens = itens.Where(i => i.CodigoUFIBGE == idIBGE).ToList();
            }

            return itens;

        }

        public List<UF> listaUF(int idUf, int idIBGE)
        {
            return listaUFPrivate(idUf, idIBGE);
        }
    }
}
