/*
 * Registers AutoMapper maps from the Cabecera and Detalle entities to their DTOs, which the header
 * query handler relies on.
 */
using Dominio;
using AutoMapper;


namespace Aplicacion
{
    public class MappingProfile : Profile
    {
        public MappingProfile()
        {
            CreateMap<Cabecera, CabeceraDto>();

            CreateMap<Detalle, DetalleDto>();

        }
    }
}
